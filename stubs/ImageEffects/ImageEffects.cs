// Stand-in for Unity's Standard Assets image effects: camera effects the game only switches on and off (nothing is drawn).
using UnityEngine;

public class GrayscaleEffect : MonoBehaviour { }
public class BlurEffect : MonoBehaviour { }
public class MotionBlur : MonoBehaviour { }
public class AntialiasingAsPostEffect : MonoBehaviour { }
