using UnityEngine;
using System.Text.RegularExpressions;
using System.Collections.Generic;

/// <summary>
/// Check outdated version and show changelog accordingly.
/// </summary>
public class VersionControl : MonoBehaviour {
    private bool endVersionControl = false;

    public VersionControl() {}

    // Use this for initialization
    public void Start () {
		ProcessVersionControl();
	}

    /// <summary>
    /// Process version control. Assuming appVersion store in PlayerPrefs as format v[Version number] ([Release type])
    /// e.g. v2.37.1 (b)
    /// </summary>
    public void ProcessVersionControl() {
        if (!PlayerPrefs.HasKey("appVersion")) {
        }
        string fromVersion = Manager.UserProfileManager.LastVersion;
        string toVersion = Manager.Version;
        Debug.Log(fromVersion + " " + toVersion);
        if (CheckVersionFormat(fromVersion) && CheckVersionFormat(toVersion)) {
            UnityEngine.Debug.Log("IsVersionUpdate " + IsVersionUpdate(fromVersion, toVersion));
            
        } else {
            UnityEngine.Debug.Log("format is incorrect in one of the version " + fromVersion + ", " + toVersion);
            //just ignore, consider it the same verison
        }

        // Set even when the format check fails, so a bad version string never leaves this flag
        // false.
        endVersionControl = true;
    }

    /// <summary>
    /// Check is this version comply with version format.
    /// </summary>
    /// <param name="version">format v#.#.# ([a-z])</param>
    /// <returns></returns>
    private bool CheckVersionFormat(string version) {
        // The dots are unescaped, so any character is accepted between the numbers; IsMatch also
        // succeeds when the pattern appears anywhere inside a longer string.
        string pattern = @"(v\d+.\d+.\d+ \([a-z]\))";
        Regex regex = new Regex(pattern, RegexOptions.IgnoreCase);
        bool isMatch = regex.IsMatch(version);
        return isMatch;
    }

    /// <summary>
    /// Turns "v2.37.1 (b)" into [2, 37, 1]: the release suffix is dropped after the space and the
    /// leading 'v' is cut from the first part.
    /// </summary>
    private List<int> FormatVersion(string version) {
        List<int> result = new List<int>();
        string[] temp;
        temp = version.Split(' ');
        // Without a space the whole string stays as one element, so int.Parse runs on something
        // like "v2.37.1" and throws FormatException.
        if (temp.Length > 1) {
            temp = temp[0].Split('.');
        }

        for (int i = 0; i < temp.Length; i++) {
            // Only the first element carries the 'v' prefix, so only it is trimmed.
            result.Add(int.Parse(i == 0 ? temp[i].Substring(1, temp[i].Length - 1) : temp[i]));
        }
        return result;
    }

    /// <summary>
    /// Determines whether this instance is version update the specified fromVersion toVersion. No checking is done, has to be done before call.
    /// </summary>
    /// <returns><c>true</c> if this instance is version update the specified fromVersion toVersion; otherwise, <c>false</c>.</returns>
    /// <param name="fromVersion">From version.</param>
    /// <param name="toVersion">To version.</param>
    public bool IsVersionUpdate(string fromVersion, string toVersion) {
        // Both lists must hold at least three numbers, or the indexing below throws; callers check
        // the format first.
        List<int> fromVerNum = FormatVersion(fromVersion);
        List<int> toVerNum = FormatVersion(toVersion);

        if (toVerNum[0] > fromVerNum[0]) {
            return true;
        } else
        if (toVerNum[1] > fromVerNum[1]) {
            Debug.Log("1");
            return true;
        } else
        if (toVerNum[2] > fromVerNum[2]) {
            Debug.Log("2");
            return true;
        }

        return false;
    }

}
