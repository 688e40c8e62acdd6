/*
 * Google Play Games callback signatures: a byte-buffer transform with an encrypt flag, invitation
 * receipt, and turn-based match delivery.
 */
namespace GooglePlayGames.BasicApi
{
    public delegate byte[] BufferEncrypter(bool encrypt, byte[] data);

    public delegate void InvitationReceivedDelegate(Multiplayer.Invitation invitation, bool shouldAutoAccept);
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public delegate void MatchDelegate(TurnBasedMatch match, bool shouldAutoLaunch);
}
