/*
 * Look-at wrappers backed by an animation rig. MultiAimLookAt maps Weight directly onto the rig's
 * weight. The switchable subclass keeps Weight in BaseWeight instead, leaving the rig alone, and
 * exposes the current rig proxy that RigSwitcher blends, starting from the given rig's proxy.
 */
using UnityEngine;
using UnityEngine.Animations.Rigging;
using Views.FigureResponseHandler.FigureIk.LookAt.IkSettingSwitcher;

namespace Views.FigureResponseHandler.FigureIk.LookAt.QuabetroLookAt
{
	public class MultiAimLookAt : QuabetroLookAt
	{
		private Rig lookAtRig_;

		public MultiAimLookAt(Rig lookAtRig)
		{
			this.lookAtRig_ = lookAtRig;
		}

		public override float Weight { get => lookAtRig_.weight; protected set => lookAtRig_.weight = value; }
	}

	class EnableSwitchRigMultiAimLookAt : MultiAimLookAt, IEnableSwitchRig
	{
		public RigProxy CurrentRigProxy { get; set; }

		/// <summary>
		/// Weight of the initial rig
		/// </summary>
		public float BaseWeight { get; set; }

		public EnableSwitchRigMultiAimLookAt(Rig lookAtRig) : base(lookAtRig)
		{
			CurrentRigProxy = lookAtRig.GetProxy();
		}

		public override float Weight { get => BaseWeight; protected set => BaseWeight = value; }
	}
}
