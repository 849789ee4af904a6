/*
 * Forwards touch events from a tangent handle to its edge view: touch down activates the handle of
 * its nodeType, and touch up or cancel deactivates it, so a cancelled touch still ends any
 * connected-tangent preview.
 */
using UnityEngine;

namespace Game.TrafficEditor
{
	public class TrafficGraphEdgeTangentNode : MonoBehaviour
	{
		public enum TrafficGraphEdgeTangentNodeType
		{
			Start,
			End
		};

		public TrafficGraphEdge trafficGraphEdge;
		public TrafficGraphEdgeTangentNodeType nodeType;

		void OnTouchDown(SETouch touch)
		{
			trafficGraphEdge.TangentNodeActivated(nodeType);
		}

		void OnTouchUp(SETouch touch)
		{
			trafficGraphEdge.TangentNodeDeactivated(nodeType);
		}

		void OnTouchCanceled(SETouch touch)
		{
			trafficGraphEdge.TangentNodeDeactivated(nodeType);
		}
	}
}
