/*
 * Static helpers that read the display text of an input binding through cInput in three forms: a
 * keyboard form, a joypad form, and a shortened joypad form.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class ConvertKeySettingsToRawStrings : MonoBehaviour {
    public ConvertKeySettingsToRawStrings() {
    }
    
    // Use this for initialization
    public void Start() {
    }
    
    // Update is called once per frame
    public void Update() {
    }
    
    public static string GetKeyboardSettingKey(string settingName) {
        return cInput.GetText(settingName, 2);
    }
    
    public static string GetJoypadSettingKey(string settingName) {
        return cInput.GetText(settingName);
    }

    public static string GetShortJoypadSettingKey(string settingName) {
        string longKeyName = cInput.GetText(settingName);
        if(longKeyName != null){
            var buttonStr = "Button";
            // Everything up to and including the first "Button" is dropped, so "Joystick1Button3"
            // becomes "3". Names without "Button", and null, are returned unchanged.
            int pos = longKeyName.IndexOf(buttonStr);
            if(pos >= 0){
                longKeyName = longKeyName.Remove(0, pos+buttonStr.Length);
            }
        }
        return longKeyName;
    }
}
