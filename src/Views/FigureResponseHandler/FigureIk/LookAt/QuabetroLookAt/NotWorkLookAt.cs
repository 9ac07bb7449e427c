using UnityEngine;

namespace Views.FigureResponseHandler.FigureIk.LookAt.QuabetroLookAt
{
	/// <summary>
	/// Will not change weight, and IK will still running
	/// </summary>
	public class NotWorkLookAt : QuabetroLookAt
	{
		public override float Weight { get; protected set; }
	}
}
