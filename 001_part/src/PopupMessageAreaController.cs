/*
 * Queues popup messages and shows them one at a time in a message area object. Messages arrive
 * directly or from JSON (a messages array with an optional meta section), are stored as
 * MessageDataStructure entries, and Update takes the next one whenever nothing is shown. The area
 * is animated in via SendMessage, the body TextMesh receives the text, size and offset, and an
 * appear sound may play. A message ends when the area's auto-out calls OnFinishMessage, when its
 * trigger holder reports that the player has left, or when its duration runs out with
 * auto-disappear off. Visibility follows the scene state unless visibleWhenAnySceneStatus is set.
 */
using UnityEngine;
using System;
using Boo.Lang.Runtime;

[System.Serializable]
public partial class PopupMessageAreaController : MonoBehaviour {
    public GameObject messageAreaObject;
    public GameObject messageBodyObject;
    public SceneController sceneController;
    public AudioClip onAppearSE;
    public float onAppearSEVolume = 1.0f;
    public bool visibleWhenAnySceneStatus = false;

    /// <summary>
    /// Holds MessageDataStructure entries in first-in, first-out order. It is only created in
    /// Start, so Start must run before any PushMessage call.
    /// </summary>
    UnityScript.Lang.Array messageQueue;

    /// <summary>
    /// Null means nothing is shown and the next queued entry can be taken.
    /// </summary>
    MessageDataStructure currentMessage;
    SpriteScallingController messageSpriteController;
    /// <summary>
    /// Seconds since a message without auto-disappear appeared, compared against that message's
    /// autoFinishTime.
    /// </summary>
    float pastTimeAfterAppear;
    TextMesh textMesh;

    /// <summary>
    /// Position of the text relative to the area's top-left corner. Each displayed message
    /// overwrites it with its own offset.
    /// </summary>
    public Vector3 messageBodyOffsetFromTopLeft = new Vector3(0, 0, 0);

    public void Start(){
        if (messageAreaObject == null)
          Debug.LogError("Fatal Error!!: " + name + ".messageAreaObject is not set!!");

        if(messageBodyObject == null){
            Debug.LogError("Fatal Error!!: " + name + ".messageBodyObject is not set!!");
        }

        // This replaces any inspector value and requires a Player object in the scene.
        sceneController = GameObject.Find("Player").GetComponent(typeof(SceneController)) as SceneController;
        
        if(sceneController == null){
            Debug.LogError("Fatal Error!!: " + name + ".sceneController is not set!!");
        }

        messageQueue = new UnityScript.Lang.Array();

        // Registers OnFinishMessage as the callback the area sends when an auto-out finishes; that
        // callback frees the slot for the next message.
        messageAreaObject.SendMessage("SetCallbackMessageWhenAutoOut", "OnFinishMessage", SendMessageOptions.RequireReceiver);

        textMesh = messageBodyObject.GetComponent( typeof(TextMesh)) as TextMesh;

        if(textMesh == null){
            Debug.LogError("Fatal Error!!: " + name + ".messageBodyObject does not include TextMesh!!");
        }

        messageSpriteController = messageAreaObject.GetComponent( typeof(SpriteScallingController)) as SpriteScallingController;
    }

    public void Update(){
        if( currentMessage == null ){ // wait finisning a message
            if ( messageQueue.Count > 0 ) {
                // Shift removes the entry just read, so each message is shown once.
                currentMessage = messageQueue[0] as MessageDataStructure;
                messageQueue.Shift();

                // The area object times auto-disappearing messages itself; all others are timed
                // here with pastTimeAfterAppear.
                if(currentMessage.doAutoDisappear){
                    messageAreaObject.SendMessage("UITransformInWithAutoOut", currentMessage.autoFinishTime, SendMessageOptions.RequireReceiver);
                }else{
                    messageAreaObject.SendMessage("UITransformIn", SendMessageOptions.RequireReceiver);
                    pastTimeAfterAppear = 0;
                }

                if(textMesh == null){
                    Debug.LogError("Fatal Error!!: " + name + ".messageBodyObject does not include TextMesh!!");
                }else{
                    textMesh.text = currentMessage.message;
                    // A size of 0, which is what an omitted charSize converts to, keeps the
                    // TextMesh's current character size.
                    if(!(currentMessage.charSize == null) && currentMessage.charSize != 0){
                        textMesh.characterSize = currentMessage.charSize;
                    }
                }

                SpriteScallingController spriteScallingController = messageAreaObject.GetComponent( typeof(SpriteScallingController)) as SpriteScallingController;
                if(spriteScallingController != null){
                    // Width and height are applied whenever the area has a
                    // SpriteScallingController; omitted values arrive here as 0.
                    if(!(currentMessage.bodyWidth == null) && !(currentMessage.bodyHeight == null)){
                        spriteScallingController.SetSizeOnlyCenter(currentMessage.bodyWidth, currentMessage.bodyHeight);
                    }
                }

                if(!(currentMessage.offset == null)){
                    messageBodyOffsetFromTopLeft = currentMessage.offset;
                }
                

                // Sound plays through this object's AudioSource, so one must be attached whenever
                // onAppearSE is set.
                if(onAppearSE != null && currentMessage.enableSound) {
                    audio.clip = onAppearSE;
                    SoundUtility.PlaySoundByCurrentSEVolume( audio, onAppearSEVolume );
                }
            }
        } else {
            // Reparenting and positioning run every frame while a message is shown, so the text
            // follows any resizing of the area.
            AdjustMessageBodyPosition();

            if(sceneController != null){
                // The message is visible only in the NONE or PAUSE_IMAGE scene states, unless
                // visibleWhenAnySceneStatus makes it visible in all states.
                SetVisibility( ( visibleWhenAnySceneStatus ) || ( sceneController.state == SceneStatus.NONE || sceneController.state == SceneStatus.PAUSE_IMAGE ) );
            }

            
            // W flagged as condition when the message has triggerholder
            if(currentMessage.triggerHolder != null && !currentMessage.triggerHolder.IsPlayerTouchingTrigger() ){
                // A trigger-bound message ends as soon as the player leaves the trigger. If
                // nothing else is queued, the area gets a 0.03-second auto-out so it closes almost
                // at once.
                OnFinishMessage();
                
                if(messageQueue.Count == 0){
                   messageAreaObject.SendMessage("UITransformInWithAutoOut", 0.03f, SendMessageOptions.RequireReceiver);
                }
            } else if(!currentMessage.doAutoDisappear && currentMessage.triggerHolder == null){
                // Handles messages with neither auto-disappear nor a trigger: with autoFinishTime
                // 4, the message ends on the first frame past 4 seconds. OnFinishMessage only
                // clears the text; no transform-out is sent from this branch.
                pastTimeAfterAppear += Time.deltaTime;
                if(pastTimeAfterAppear > currentMessage.autoFinishTime){
                    OnFinishMessage();
                }
            }
        }
    }

    void SetVisibility(bool enable) {
        if(messageSpriteController != null){
            messageSpriteController.SetVisibility(enable);
        }
        // The text object is switched on and off together with the sprite.
        messageBodyObject.active = enable;
    }

    // this function is called via SendMessage
    public void OnFinishMessage(){
        // Clearing currentMessage lets the next Update take the following queued entry.
        currentMessage = null;

        if(textMesh == null){
            Debug.LogError("Fatal Error!!: " + name + ".messageBodyObject does not include TextMesh!!");
        }else{
            textMesh.text = String.Empty;
        }
        
    }

    public void PushMessage( object message, object autoFinishTime ) {
        // The two-argument form defaults to auto-disappear, with sound and no trigger.
        PushMessage(message, autoFinishTime, true); // calls PushMessage( message, autoFinishTime, doAutoDisappear );
    }

    public void PushMessage( object message, object autoFinishTime, object doAutoDisappear ) {
        // Layout arguments passed as null convert to 0, and the offset falls back to the current
        // messageBodyOffsetFromTopLeft.
        PushMessage(message, autoFinishTime, doAutoDisappear, null, true, null, null, null, null);
    }

    public void PushMessage( object message, object autoFinishTime, object doAutoDisappear, 
                                      object triggerHolder, object enableSound, 
                                      object bodyWidth, object bodyHeight, object charSize, object offset ) {
        // Arguments are objects so callers can pass null to get a default; a null sound or
        // auto-disappear flag becomes true.
        if(enableSound == null) enableSound = true;
        if(doAutoDisappear == null) {doAutoDisappear = true;}
        Component stageUITransform = GetComponent("StageUITransform");
        // Without a StageUITransform component on this object, the message is dropped and nothing
        // is logged.
        if(stageUITransform != null){

            MessageDataStructure messageDataStructure = new MessageDataStructure();
            messageDataStructure.message = ConvertSystemSettingMessageToRawMessage((string)message);
            messageDataStructure.autoFinishTime = Convert.ToSingle(autoFinishTime);
            messageDataStructure.doAutoDisappear = Convert.ToBoolean(doAutoDisappear);
            messageDataStructure.triggerHolder = triggerHolder as MessageTrigger;
            messageDataStructure.enableSound = Convert.ToBoolean(enableSound);
            messageDataStructure.bodyWidth = Convert.ToSingle(bodyWidth);
            messageDataStructure.bodyHeight = Convert.ToSingle(bodyHeight);
            messageDataStructure.charSize = Convert.ToSingle(charSize);
            // An explicit offset must be a boxed Vector3, because unboxing to Vector3 throws for
            // any other type.
            messageDataStructure.offset = offset == null ? messageBodyOffsetFromTopLeft : (Vector3)offset;
            messageQueue.Push(messageDataStructure);
        }
    }

    public void PushMessageFromJSON( object jsonStr ) {
        PushMessageFromJSON(jsonStr, null);
    }

    public void PushMessageFromJSON( object jsonStr, MessageTrigger triggerHolder ) {
        object json = JSONParse.Parse(jsonStr);

        // Without a messages key nothing is queued, and the problem is only logged.
        if(!RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_Member", "messages", json))) {
            Debug.LogError("The message json data do not include 'messages' section");
        }else{
            // These defaults apply when meta, or any one of its keys, is absent.
            int width = 30;
            int height = 20;
            float charSize = 0.8f;
            Vector3 offset = new Vector3(1,-1,0);

            if(RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_Member", "meta", json)) ){
                object meta = RuntimeServices.GetSlice(json, String.Empty, new object[]{ "meta" });
                if(RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_Member", "width", meta))) width  = RuntimeServices.UnboxInt32( RuntimeServices.GetSlice(meta, String.Empty, new object[]{ "width" }) );
                if(RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_Member", "height", meta))) height = RuntimeServices.UnboxInt32( RuntimeServices.GetSlice(meta, String.Empty, new object[]{ "height" }) );
                if(RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_Member", "charSize", meta))) charSize = RuntimeServices.UnboxSingle( RuntimeServices.GetSlice(meta, String.Empty, new object[]{ "charSize" }) );
                if(RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_Member", "offset", meta))){
                    offset = new Vector3(0,0,0);
                    // offset is a comma-separated string: "2,-1.5" gives (2, -1.5, 0). Fewer than
                    // two parts leave (0, 0, 0), and a third part is ignored.
                    string offsetStr = (string)RuntimeServices.GetSlice(meta, String.Empty, new object[]{ "offset" });
                    string[] offsets= offsetStr.Split(',');
                    if(offsets.Length >= 2){
                        offset.x = float.Parse(offsets[0]);
                        offset.y = float.Parse(offsets[1]);
                    }
                }
            }

            object messages = RuntimeServices.GetSlice(json, String.Empty, new object[]{ "messages" });
            for(int i=0;RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", i, UnityScript.Lang.UnityRuntimeServices.GetProperty(messages, "length"))); i++){
                object message = RuntimeServices.GetSlice(messages, String.Empty, new object[]{ i });
                // Entries missing body or duration are skipped with an error; the other entries
                // are still queued.
                if(!RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_Member", "body", message)) || !RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_Member", "duration", message)) ) {
                    Debug.LogError("The message misses some required sections");
                }else{
                    string body = (string)RuntimeServices.GetSlice(message, String.Empty, new object[]{ "body" });
                    float duration =  RuntimeServices.UnboxSingle( RuntimeServices.GetSlice(message, String.Empty, new object[]{ "duration" }) );
                    // Only the last entry auto-disappears. With three entries, indexes 0 and 1 end
                    // by their duration here or by their trigger, and index 2 is handed to the
                    // area's auto-out.
                    bool doAutoDisappear = RuntimeServices.EqualityOperator(i+1, UnityScript.Lang.UnityRuntimeServices.GetProperty(messages, "length"));
                    bool enableSound = true;
                    if(RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_Member", "enableSound", message))){
                        // Sound stays on only when the value matches "1" or "true". Any other
                        // value present turns it off, and an absent key leaves it on.
                        enableSound = RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(message, String.Empty, new object[]{ "enableSound" }), "1")
                                   || RuntimeServices.EqualityOperator(RuntimeServices.GetSlice(message, String.Empty, new object[]{ "enableSound" }), "true");
                    }
                    PushMessage( body, duration, doAutoDisappear, triggerHolder, enableSound, width, height, charSize, offset);
                }
            }   
        }
    }

    void AdjustMessageBodyPosition() {
        // The body must be a child of the area so that its localPosition is measured in the area's
        // space.
        if(messageBodyObject.transform.parent != messageAreaObject.transform) {
            messageBodyObject.transform.parent = messageAreaObject.transform;
        }

        if(messageSpriteController == null){
            messageBodyObject.transform.localPosition = messageBodyOffsetFromTopLeft;
        }else{
            // With a sprite controller, the offset is added to the computed top-left corner;
            // without one, the offset is used directly as the local position.
            Vector3 topLeftLocalPosition = messageSpriteController.CalcTopLeftLocalPosition();
            messageBodyObject.transform.localPosition = topLeftLocalPosition + messageBodyOffsetFromTopLeft;
        }
    }
}
