/*
 * Test component that overwrites the linked input field every frame with a fixed two-line text, so
 * anything typed is replaced at once.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class TestInput : MonoBehaviour
{
    public InputField _inputField;



    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        _inputField.text = "Arsch " + Environment.NewLine + " Fotze";

    }
}
