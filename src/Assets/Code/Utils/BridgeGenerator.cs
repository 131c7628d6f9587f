/*
 * Builds a hinged chain of rigidbodies between two points at Start. The assigned body becomes the
 * last segment and is cloned for the others; each segment gets a HingeJoint2D to the previous one,
 * the first is also pinned to startPoint's position and the last to endPoint's position. Every
 * segment is placed under the template body's parent.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Utils
{
    public class BridgeGenerator : MonoBehaviour
    {
        public int segments;
        public Transform startPoint;
        public Transform endPoint;
        public Rigidbody2D body;
        /// <summary>
        /// Local offset of one end of a segment; its negation is the other end, so segments link
        /// end to end.
        /// </summary>
        public Vector2 anchor = new Vector2(1, 0);

        [UsedImplicitly]
        void Start()
        {
            if(body == null)
            {
                if (com.beltelor.LORVARELLib.Logger.Log.isInfo)
                    com.beltelor.LORVARELLib.Logger.Log.info("Body not assigned to bridge: " + name);
                return;
            }

            Rigidbody2D lastBody = null;
            var anchorReverse = new Vector2(-anchor.x, -anchor.y);
            // With segments = 3, i = 1 and 2 are clones and i = 3 reuses body; with segments = 1
            // the single original body gets both the start and the end hinge.
            for (int i = 1; i <= segments; i++)
            {
                Rigidbody2D current = body;
                // The original is used last, so every clone is copied from it before it gains any
                // joints.
                if(i != segments) current = Object.Instantiate(body);

                if(i == 1)
                {
                    var first = current.gameObject.AddComponent<HingeJoint2D>();
                    first.autoConfigureConnectedAnchor = false;
                    first.anchor = anchorReverse;
                    // No connectedBody is set, so this anchor is the world position of startPoint.
                    first.connectedAnchor = startPoint.position;
                }
                else
                {
                    var chainLink = current.gameObject.AddComponent<HingeJoint2D>();
                    chainLink.autoConfigureConnectedAnchor = false;
                    // lastBody is the previous segment; its anchor end meets this segment's
                    // reversed anchor end.
                    chainLink.connectedBody = lastBody;
                    chainLink.anchor = anchorReverse;
                    chainLink.connectedAnchor = anchor;
                }
                if (i == segments)
                {
                    var last = current.gameObject.AddComponent<HingeJoint2D>();
                    last.autoConfigureConnectedAnchor = false;
                    last.anchor = anchor;
                    last.connectedAnchor = endPoint.position;
                }

                // With false the local transform values are kept rather than the world position.
                current.transform.SetParent(body.transform.parent, false);
                lastBody = current;
            }
        }
    }
}
