/*
 * Builds a rope at Start by spawning elements prefab links in a column below jointTarget's anchor
 * and chaining them with DistanceJoint2D. Each physics step then redraws a line through both ends
 * and every link. jointTarget and the link prefab need a DistanceJoint2D, and elements must be at
 * least 1.
 */
using UnityEngine;

namespace Game
{
    public class Rope : MonoBehaviour
    {
        /// <summary>
        /// Elements amount
        /// </summary>
        public int elements;
        /// <summary>
        /// Main joint target
        /// </summary>
        public Rigidbody2D jointTarget;
        /// <summary>
        /// Connected joint target
        /// </summary>
        public Rigidbody2D connectedTarget;
        public GameObject jointPrefab;

        DistanceJoint2D jointComponent;
        
        GameObject[] joints;

        LineRenderer line;

        Vector3 startPos;
        Vector3 endPos;

        void Awake()
        {
            line = GetComponent<LineRenderer>();
        }

        void Start()
        {
            //Set lines amount
            line.positionCount = elements + 2;

            line.SetPosition(0, jointTarget.transform.position);

            jointComponent = jointTarget.GetComponent<DistanceJoint2D>();

            //Creating joints
            joints = new GameObject[elements];
            for (int i = 0; i < elements; i++)
            {
                joints[i] = Instantiate(jointPrefab, jointTarget.position + jointComponent.anchor + new Vector2(0, -0.2f * i), Quaternion.identity);
                // The links always weigh 0.5 in total: 5 links weigh 0.1 each.
                joints[i].GetComponent<Rigidbody2D>().mass = 0.5f / elements;
                //Attach joint to rope
                joints[i].transform.SetParent(transform);
                line.SetPosition(i + 1, joints[i].transform.position);
            }

            line.SetPosition(elements + 1, connectedTarget.transform.position);

            //Connecting halls of the rope among themselves using DistanceJoint2D components
            jointTarget.GetComponent<DistanceJoint2D>().connectedBody = joints[0].GetComponent<Rigidbody2D>();
            // Every joint gets the straight span divided by elements: ends 6 apart with 3 links
            // give 2. The chain has elements + 1 joints, so the rope is slightly longer than the
            // span.
            jointTarget.GetComponent<DistanceJoint2D>().distance = Vector2.Distance(jointTarget.position, connectedTarget.position) / elements;

            // The last link is linked here because the loop below stops at elements - 2.
            joints[elements - 1].GetComponent<DistanceJoint2D>().connectedBody = connectedTarget;
            joints[elements - 1].GetComponent<DistanceJoint2D>().distance = Vector2.Distance(jointTarget.position, connectedTarget.position) / elements;

            for (int i = 0; i < elements - 1; i++)
            {
                joints[i].GetComponent<DistanceJoint2D>().connectedBody = joints[i + 1].GetComponent<Rigidbody2D>();
                joints[i].GetComponent<DistanceJoint2D>().distance = Vector2.Distance(jointTarget.position, connectedTarget.position) / elements;
            }
        }

        void FixedUpdate()
        {
            line.SetPosition(0, jointTarget.transform.position);
            for (int i = 0; i < elements; i++)
            {
                line.SetPosition(i + 1, joints[i].transform.position);
            }
            line.SetPosition(elements + 1, connectedTarget.transform.position);
        }
	}
}
