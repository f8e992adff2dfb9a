/*
 * Sets each AI's distance flag every frame: true while the object named Player is within
 * activeDistance, false otherwise, so far units stop updating. The 3D distance is kept for
 * GetPlayerDistance.
 */
using UnityEngine;

[RequireComponent(typeof(AI))]
public class AiActiveDistController : MonoBehaviour
{
    private static GameObject player;
    private AI ai;

    public float activeDistance = 100.0f;
    private float distance = 100.0f;

    void Start()
    {
        player = UnityEngine.GameObject.Find("Player");
        ai = gameObject.GetComponent("AI") as AI;
        if (ai == null)
        {
            // Without an AI there is nothing to control, so the component removes itself.
            Destroy(this);
        }
    }

    void Update()
    {
        if (ai && player != null)
        {
            distance = Vector3.Distance(player.transform.position, gameObject.transform.position);

            if (distance < activeDistance)
            {
                ai.setActiveDist(true);
            }
            else
            {
                ai.setActiveDist(false);
            }
        }
    }

    public float GetPlayerDistance()
    {
        return distance;
    }
}
