/*
 * Looks up popup settings in the dialog XML by building keys from a prefix and a sub-key. Numeric
 * ids are padded to three digits: dialog 12 becomes "dialog_012". The Hashtable variants return a
 * shallow copy of a definition's attributes, so keys added by the caller do not change the loaded
 * definition. The dialog and message helpers add a default "PopupType" when the XML gives none.
 */
using System.Collections;

public class PopupConfiguration : Configuration
{
    public const string TEMPLATE_KEY_YES_NO = "YesNo";
    public const string TEMPLATE_KEY_OK = "OK";
    public const string TEMPLATE_KEY_CANCEL = "Cancel";
    public const string TEMPLATE_KEY_CLOSE = "Close";

    public const string KEY_MESSAGE_INTERNAL_KEY = "message_";
    public const string KEY_DIALOG_INTERNAL_KEY = "dialog_";
    public const string KEY_HINTS_INTERNAL_KEY = "hints_";

    private const string KEY_MESSAGE = "Message";
    private const string KEY_MESSAGES = "MessageList";
    private const string KEY_MESSAGES_VO = "MessageVOList";
    private const string KEY_ID_FORMAT = "000";

    public UnityEngine.TextAsset dialogDefinitionXMLName;

    public PopupConfiguration()
    {
    }

    void Awake()
    {
        LoadDefinitions();
    }

    public void LoadDefinitions()
    {
			this.configType = ConfigType.Dialog;
			this.DefinitionXMLName = this.dialogDefinitionXMLName;
			ParseDefinitions(configType);
			DefinitionsLoaded = true;
    }

    public Definition GetPopupSetting(string pKey)
    {
			ArrayList keyPath = new ArrayList();
			keyPath.Add(pKey);
			// A single-element key path, so only a top-level entry with this exact key is found.
			return GetDefinitionByKeyPath(keyPath);
    }

    public Definition GetPopupSetting(string pInternalKey, string pSubKey)
    {
        return GetPopupSetting(pInternalKey + pSubKey);
    }

    public Definition GetPopupSetting(string pInternalKey, int pId)
    {
        // The "000" format pads the id: 5 becomes "005" and 123 stays "123".
        return GetPopupSetting(pInternalKey, pId.ToString(KEY_ID_FORMAT));
    }

    public Hashtable GetPopupSettingHash(string pKey)
    {
        // Hashtable.Clone is shallow: the table itself is new, but the values it holds are the
        // same objects as in the definition.
        return (Hashtable)GetPopupSetting(pKey).AttributeMap.Clone();
    }

    public Hashtable GetPopupSettingHash(string pInternalKey, string pSubKey)
    {
        return GetPopupSettingHash(pInternalKey + pSubKey);
    }

    public Hashtable GetPopupSettingHash(string pInternalKey, int pId)
    {
        return GetPopupSettingHash(pInternalKey, pId.ToString(KEY_ID_FORMAT));
    }

    public Hashtable GetDialogSettingHash(int pDialogId)
    {
			Definition pDialogDef = GetPopupSetting(KEY_DIALOG_INTERNAL_KEY, pDialogId);		
			Hashtable pSettingHash = (Hashtable)pDialogDef.AttributeMap.Clone();
			
			// Child message lists are added as their own attribute tables, not copies, so changes
			// to them reach the loaded definition. Hashtable.Add throws if the attributes already
			// hold a "MessageList" or "MessageVOList" key.
			if (pDialogDef.ChildObjectMap.ContainsKey(KEY_MESSAGES)){
				pSettingHash.Add(KEY_MESSAGES, ((Definition)pDialogDef.ChildObjectMap[KEY_MESSAGES]).AttributeMap);
			}
			if (pDialogDef.ChildObjectMap.ContainsKey(KEY_MESSAGES_VO)){
				pSettingHash.Add(KEY_MESSAGES_VO, ((Definition)pDialogDef.ChildObjectMap[KEY_MESSAGES_VO]).AttributeMap);
			}
			
			// A "PopupType" attribute in the XML takes precedence. Only when it is absent is the
			// Dialog value added.
			if (!pSettingHash.ContainsKey("PopupType")) {
				pSettingHash.Add("PopupType", PopupType.Dialog);
			}
			// The id is stored as text, for example 12 becomes "12". An existing "dialogID"
			// attribute would make Add throw.
			pSettingHash.Add("dialogID", pDialogId.ToString());
			return pSettingHash;
    }

    public Hashtable GetMessageSettingHash(string pMessageSubKey)
    {
			// Example: sub-key "saved" looks up "message_saved".
			Hashtable tempHash = GetPopupSettingHash(KEY_MESSAGE_INTERNAL_KEY, pMessageSubKey);
			if (!tempHash.ContainsKey("PopupType")) {
					tempHash.Add("PopupType", PopupType.Message);
			}
			return tempHash;
    }

    public int GetTotalDialogs()
    {
        // Counts all top-level entries of the parsed document, whatever their prefix.
        return DefParser.ChildObjectMap.Count;
    }
}
