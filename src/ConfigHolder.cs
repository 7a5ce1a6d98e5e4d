/*
 * Component that keeps a Config in the scene so it can be edited in the inspector.
 */
using ChatBot;
using UnityEngine;

public class ConfigHolder : MonoBehaviour
{
    [SerializeField]
    public Config config;
}
