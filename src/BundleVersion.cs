/*
 * Build metadata asset loaded from Resources under the name "BundleVersion". The version property
 * reloads the asset on every access and logs whether loading worked. It returns null when the
 * asset is missing, so callers should read it once and check the result.
 */
using UnityEngine;

public class BundleVersion : ScriptableObject
{
    const string assetPath = "Assets/_Game/Resources/BundleVersion.asset";
    public int buildNumber;
    public string mainVersion;
    public string bundleIdentifier;
    public string market;
    public bool newsBoxTestmode;
    public string[] activeScenes;
    public string jenkins_build_id;
    public string gitCommit;
    private static BundleVersion _version;
    public string branch;


    public static BundleVersion version
    {
        get
        {
            _version = Resources.Load("BundleVersion") as BundleVersion;

            if (_version == null)
            {
                Debug.Log("Cant load BundleVersion");
            }
            else
            {
                Debug.Log("BundleVersion loaded");
            }

            return _version;
        }
    }
}
