/*
 * Membership callbacks for finding, creating, linking and unlinking members with their identity
 * lists, for finding and updating profiles, and for member expiry; plus the identity providers.
 */
using System.Collections;
using System.Collections.Generic;

namespace Muneris.Membership
{
    [MunerisInterface(AndroidProxyClass = "muneris.unity.androidbridge.membership.MembershipCallbackProxy", IosProxyClass = "MunerisUnityMembershipCallbackProxy", UnityHandlerClass = "Muneris.Membership.MembershipUnityMessageHandler")]
    public interface IMembershipCallback : IMunerisCallback
    {
        void OnMemberFind(Member member, List<Identity> identities, Hashtable cargo, MembershipException exception);
        void OnMemberCreate(Member member, List<Identity> identities, Hashtable cargo, MembershipException exception);
        /// <summary>
        /// Unlike the other member callbacks, expiry passes only the member, with no identities,
        /// cargo or exception.
        /// </summary>
        void OnMemberExpire(Member member);
        void OnMemberLink(Member member, List<Identity> identities, Hashtable cargo, MembershipException exception);
        void OnMemberUnlink(Member member, List<Identity> identities, Hashtable cargo, MembershipException exception);
        void OnProfileFind(Profile profile, Hashtable cargo, MembershipException exception);
        void OnProfileUpdate(Profile profile, Hashtable cargo, MembershipException exception);
    }

    public enum IdentityProvider
    {
        Facebook,
        GooglePlus,
        TinyId,
        SinaWeibo
    }
}
