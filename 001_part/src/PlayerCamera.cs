/*
 * Drives a third-person camera rig on each LateUpdate. The rig follows target, cameraPosTarget is
 * set at the height and back distance of the selected preset, and then targetCamera is moved there
 * and aimed at viewPoint. Raycasts toward viewPoint shrink a shared scale while a wall stands in
 * between, and grow it back once the way is clear, so the camera pulls in. Rotation either eases
 * toward the target's heading or, during a snap, slerps to a stored forward rotation while the
 * joystick offset held in inputRotOffset is cleared. Apply reads the input fields but never sets
 * them.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityScript.Lang;

[System.Serializable]
public class PlayerCamera : MonoBehaviour {

    public GameObject target;
	// カメラが追跡する対象
    public GameObject targetCamera; //必要
	// カメラを配置する対象
    public GameObject viewPoint; //カメラが見つめる場所
    public GameObject cameraPosTarget; // カメラの中心位置
    public GameObject inputRotOffset;
    public float offsetChangeSpeed = 100f;

    /// <summary>
    /// Rotation the rig slerps to while snapping, taken from the target's euler angles when the
    /// snap starts.
    /// </summary>
    private Quaternion snapRot;
    public int viewPointDist;
    /// <summary>
    /// Per-view presets indexed by posOffsetIndex, lined up with distanceInit and heightInit, so
    /// index 0 gives distance 7.5, height 3 and viewPointDist 0.
    /// </summary>
    public int[] viewPointDistInit = {0,3,6,1};
    public float distance = 11;
		// カメラと追跡対象の距離
    public float[] distanceInit = {  7.5f, 2f, -0.6f,9 };
		// カメラの配置
    public float height = 3;
		// カメラの高さ
    public float[] heightInit = {3,.1f,.1f,5};
		// カメラの高さ
    public float angularSmoothSpeed = 1 ;
		// カメラの回跡対象角度に追従する時間

        public float angularSnapSpeed = 10;
        // カメラの回跡対象角度に追従する時間


    int posOffsetIndex = 0;

    Vector3 headOffset = Vector3.zero;
	// カメラの注視点のターゲットからのオフセット
    Vector3 centerOffset = Vector3.zero;
        // カメラの中心点のターゲットからのオフセット

        public bool  snap ;
        // カメラ角度のスナップ命令
        private bool  onOffsetsnap;

    private object scene;
    private SceneController sceneController;
    private GameObject stageObject;

    /// <summary>
    /// Multiplier on height and distance, kept in (0, 1]: it shrinks 3.5% per frame while a wall
    /// blocks the view and grows 2% per frame, up to 1, when clear.
    /// </summary>
    private float viewDistScale = 1.0f;



        public bool  isAutoRotate = false;
    /// <summary>
    /// Is -1 when idle. ResetView sets it to 3 and Apply counts it down; it reaches 0 on the fourth
    /// Apply, counting the one that called ResetView, and that Apply starts a fresh snap.
    /// </summary>
    int restFrameToLookForward = -1;

    //インプット
    [HideInInspector]
    public bool inputChangeView;
    [HideInInspector]
    public bool inputLookForward;
    [HideInInspector]
    public bool systemInputLookBackward;
    [HideInInspector]
    public Vector3 inputVector;




    public virtual void Awake() {

                // Stored as object; on every frame Apply reads its isPause property through
                // UnityRuntimeServices.
                scene = GameObject.Find ("Player").GetComponent ("SceneController") as SceneController; 

                // Applies preset 0 before any frame runs.
                initCameraPos(posOffsetIndex);
        }

    public virtual int GetCameraOffsetIndex() {
		return posOffsetIndex;
	}
    
    public virtual void SetCameraOffsetIndex(int index) {
		posOffsetIndex = index;
		initCameraPos (index);
	}

    /// <summary>
    /// Loads the three preset values for one view; index is unboxed to int, and each array needs an
    /// entry at that index.
    /// </summary>
    public virtual void initCameraPos(object index) {
        distance = distanceInit[Boo.Lang.Runtime.RuntimeServices.UnboxInt32(index)];
        height = heightInit[Boo.Lang.Runtime.RuntimeServices.UnboxInt32(index)];
        viewPointDist = viewPointDistInit[Boo.Lang.Runtime.RuntimeServices.UnboxInt32(index)];
    }

        /// <summary>
        /// Walks up the parent chain to the root and returns true if the object or any ancestor has
        /// a name ending in _CAARoot; only such objects make the camera pull in.
        /// </summary>
        public static bool IsWallForAutoAdjust(GameObject obj) {

                while(obj != null) {
                        if(obj.name.EndsWith("_CAARoot")) {
                                return true;
                        }
                        if (obj.transform.parent != null) {
                                obj = obj.transform.parent.gameObject;
                        } else {
                                obj = null;
                        }
                }

                return false;
    }

    public virtual void UpdateCameraPos() {

        //自分が予期していたカメラ位置

        {
            // The ray is measured with viewPoint's local z at 0 and then restored to
            // viewPointDist, so the wall test aims at the view point's base and not at the point
            // ahead of it.
            var tmp = this.viewPoint.transform.localPosition;
            tmp.z = 0;
            viewPoint.transform.localPosition = tmp;
        }


            
		Vector3 toViewPoint = this.viewPoint.transform.position - this.cameraPosTarget.transform.position;
		toViewPoint = Vector3.Normalize(toViewPoint);


		// ターゲットとカメラの正面の光線が接触するか？
		var distToViewPoint = Vector3.Distance (this.cameraPosTarget.transform.position, this.viewPoint.transform.position);
        {
            var tmp = this.viewPoint.transform.localPosition;
            tmp.z = this.viewPointDist;
            viewPoint.transform.localPosition = tmp;
        }
        // Anything under 1 unit is treated as 1, so a wall hit within 1 unit still counts as
        // closer.
        if(distToViewPoint<1)distToViewPoint=1;

            
            RaycastHit hit = new RaycastHit ();

            //レイを飛ばして、障害物を検知
            if (Physics.Raycast (this.cameraPosTarget.transform.position, toViewPoint, out hit )) {        
                    //自分が予期していたカメラ位置より近いか？
                    if(IsWallForAutoAdjust(hit.transform.gameObject) && hit.distance < distToViewPoint) {
                            // A wall nearer than the view point pulls the rig in by 3.5% this
                            // frame; repeated frames compound, e.g. ten frames give about 0.70.
                            viewDistScale *= 0.965f;
                    } else {


                            // Clearance to check behind the camera: a quarter of the preset's
                            // straight-line offset, e.g. height 3 and distance 7.5 give about
                            // 2.02.
                            var maxDist = Mathf.Sqrt(this.height*this.height + this.distance*this.distance) / 4;

                            // Casts again from maxDist behind the camera toward viewPoint; a first
                            // hit beyond maxDist means no wall lies in that gap, so the rig may
                            // move back out.
                            if(Physics.Raycast (this.cameraPosTarget.transform.position - toViewPoint * maxDist, toViewPoint, out hit)) {
                                    if(IsWallForAutoAdjust(hit.transform.gameObject)) {
                                            //自分が予期していたカメラ位置より近いか？
                                            if(hit.distance > maxDist) {
                                                    // Grows by 2% and clamps at 1, so the rig never goes
                                                    // past the preset distance.
                                                    if(viewDistScale < 1) {
                                                            viewDistScale *= 1.02f;
                                                    }
                                                    if(viewDistScale > 1)  {
                                                            viewDistScale = 1.0f;
                                                    }
                                            }
                                    } else {
                                            if(viewDistScale < 1) {
                                                    viewDistScale *= 1.02f;
                                            }
                                            if(viewDistScale > 1)  {
                                                    viewDistScale = 1.0f;
                                            }
                                    }
                            }

                    }


            } else {
                    // Nothing on the ray: the rig may move back out.
                    if(viewDistScale < 1) {
                            viewDistScale *= 1.02f;
                    }
                    if(viewDistScale > 1)  {
                            viewDistScale = 1.0f;
                    }
            }

        {
            //高さ
            var scaledHeight = this.height * viewDistScale;
            // Height and back distance scale together, e.g. view 0 at scale 0.5 puts the camera at
            // local y 1.5 and z -3.75.
            var tmp = this.cameraPosTarget.transform.localPosition;
            tmp.y = scaledHeight;
            this.cameraPosTarget.transform.localPosition = tmp;
        }

        {
            // 障害物にあたらないように距離を詰める
            var dist = -this.distance * viewDistScale;
            var tmp = this.cameraPosTarget.transform.localPosition;
            tmp.z = dist;
            this.cameraPosTarget.transform.localPosition = tmp;
        }

        // カメラをターゲットの位置に移動
        this.transform.position = target.transform.position;

    
    }

    public virtual void Apply() {

        // While paused nothing changes, not even the countdown or the input offset.
        if (((bool)UnityRuntimeServices.GetProperty(scene, "isPause"))) return;
        // StageObjects is looked up every frame until it is found; the first frame it exists
        // triggers one ResetView, so the camera starts facing forward.
        if (this.stageObject == null) {
            this.stageObject = GameObject.Find ("StageObjects");
            if (this.stageObject != null) {
                this.ResetView ();
            }
        }

        if (this.inputChangeView)
            this.ChangeView ();

        UpdateCameraPos ();

        // A look-forward request, or the countdown reaching 0, starts a snap toward the target's
        // current heading.
        if (this.inputLookForward || this.restFrameToLookForward == 0) {
            this.snap = true;
            this.restFrameToLookForward = -1;
            this.snapRot = Quaternion.Euler (this.target.transform.eulerAngles);
        }

        // Snap and smooth follow exclude each other; the snap stays on until LookFoward finds both
        // the rig and the offset within 3 degrees.
        if (this.snap) {
            LookFoward ();
        } else {
            CameraAngleInterpolate ();
        }

        if (this.restFrameToLookForward > 0)
            this.restFrameToLookForward--;

        //カメラの角度とview_pointの角度を比較して、差を求める。
        //カメラの向きと、見る方向を固定しつつ、カメラに回転処理を適応したあとに、view_pointの角度にして終わり
        //ジョイスティックの後始末
        OffsetUpdate ();

        //カメラの位置を動かす
        this.targetCamera.transform.position = this.cameraPosTarget.transform.position;

        // Placed and aimed last, once the rig's position and rotation for this frame are final.
        this.targetCamera.transform.LookAt(this.viewPoint.transform);
 
    }

    public virtual void ResetView() {//カメラのスナップを開始する
        this.snap = true;
        this.snapRot = Quaternion.Euler(target.transform.eulerAngles);
        LookFoward ();

        this.restFrameToLookForward = 3;//3フレームは反応しないようにする

    }

    public virtual void LateUpdate() {



        Apply ();
    }
    

    public virtual void CameraAngleInterpolate() {



        // Without isAutoRotate the rig keeps its rotation; with it, each frame slerps by deltaTime
        // times angularSmoothSpeed, e.g. speed 1 at 60 fps closes about 1/60 of the gap.
        if(isAutoRotate)
            this.transform.rotation = 
                Quaternion.Slerp(this.transform.rotation, target.transform.rotation, Time.deltaTime * angularSmoothSpeed);


    }

    public virtual void LookFoward() {

        // Each axis goes through AngleDistance, so 359 and 1 count as 2 apart.
        if(AngleDistance (transform.eulerAngles.x, snapRot.eulerAngles.x) < 3
                && AngleDistance (transform.eulerAngles.y, snapRot.eulerAngles.y) < 3
                && AngleDistance (transform.eulerAngles.z, snapRot.eulerAngles.z) < 3
            
            && AngleDistance (inputRotOffset.transform.localRotation.eulerAngles.x, 0) < 3
                && AngleDistance (inputRotOffset.transform.localRotation.eulerAngles.y, 0) < 3
                && AngleDistance (inputRotOffset.transform.localRotation.eulerAngles.z, 0) < 3
            ) {

            snap= false;
                                                         
            return;
        }
        // Drops any joystick look at once while the rig eases toward snapRot; with
        // angularSnapSpeed 10 at 60 fps, about a sixth of the remaining angle closes each frame.
        ResetOffset ();
        this.transform.rotation = Quaternion.Slerp(this.transform.rotation, snapRot, Time.deltaTime * angularSnapSpeed);
        inputRotOffset.transform.localRotation = Quaternion.Slerp(inputRotOffset.transform.localRotation, Quaternion.identity, Time.deltaTime * angularSnapSpeed);


    }

    public virtual void ChangeView() {
        this.posOffsetIndex ++;
        // Wraps within the shorter of the distance and height arrays: with four presets, index 3
        // goes to 4 % 4 = 0.
        var size =   this.distanceInit.Length > this.heightInit.Length ? this.heightInit.Length : this.distanceInit.Length;
        this.posOffsetIndex %= size;
        initCameraPos (posOffsetIndex);
    }

    //角度の差を求める
    public virtual float AngleDistance(float a, float b) {


        //比較対象を確立する
        a = Mathf.Repeat (a, 360);
        b = Mathf.Repeat (b, 360);
        
        // Both angles are wrapped to [0, 360) and the shorter way round is taken, e.g. 350 and 10
        // give a diff of 340 and a result of 20.
        var diff = Mathf.Abs (b - a);
        return Mathf.Min (diff, 360 - diff);
    }

    /// <summary>
    /// Sets every euler component of inputRotOffset to 0, which leaves it at identity.
    /// </summary>
    public virtual void ResetOffset() {

        //初期化
        {
            var tmp = inputRotOffset.transform.localRotation;
            var tmp1 = tmp.eulerAngles;
            tmp1.x = 0;
            tmp.eulerAngles = tmp1;
            inputRotOffset.transform.localRotation = tmp;
        }
        {
            var tmp = inputRotOffset.transform.localRotation;
            var tmp1 = tmp.eulerAngles;
            tmp1.y = 0;
            tmp.eulerAngles = tmp1;
            inputRotOffset.transform.localRotation = tmp;
        }
        {
            var tmp = inputRotOffset.transform.localRotation;
            var tmp1 = tmp.eulerAngles;
            tmp1.z = 0;
            tmp.eulerAngles = tmp1;
            inputRotOffset.transform.localRotation = tmp;
        }
    }


    /// <summary>
    /// Turns inputRotOffset in its own space by the stick input, with z as pitch and x as yaw; e.g.
    /// x = 1 at speed 100 and 60 fps adds about 1.67 degrees of yaw per frame.
    /// </summary>
    public virtual void OffsetUpdate() {
        var noInput = new Vector3 ();

        if (this.inputVector != noInput)
         {
            var turn = inputVector * this.offsetChangeSpeed * Time.deltaTime;
            this.inputRotOffset.transform.Rotate(turn.z, turn.x, 0);

        }
    }

}
