using UnityEngine;

public partial class PopupMessageAreaController : MonoBehaviour {
    // A message names a key setting as {Attack}: that becomes the keyboard key bound to it.
    string ConvertSystemSettingMessageToRawMessage(string message) {
        if(message == null) return message;
        return System.Text.RegularExpressions.Regex.Replace(message, @"\{(\w+)\}", m =>
            cInput.IsKeyDefined(m.Groups[1].Value) ? ConvertKeySettingsToRawStrings.GetKeyboardSettingKey(m.Groups[1].Value) : m.Value);
    }
}
