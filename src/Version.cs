/*
 * Writes "1." plus the build number from the version asset into the attached Text, so build 42
 * shows as 1.42.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class Version : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        Text text = GetComponent<Text>();
        int buildNumber = BundleVersion.version.buildNumber;
        text.text = "1." + buildNumber;
    }
}
