/*
 * Look-at wrapper whose Weight reads and writes the RootMotion LookAtController's weight. When the
 * controller is null it uses a privately stored value instead, so the base class's fades still run
 * and complete.
 */
using RootMotion;
using RootMotion.FinalIK;
using UnityEngine;

namespace Views.FigureResponseHandler.FigureIk.LookAt.QuabetroLookAt
{
	public class FinalIkLookAt : QuabetroLookAt
	{
		public override float Weight {
			get
			{
				if(lookAtController_ == null)
				{
					return fakeWeight_;
				}
				else
				{
					return lookAtController_.weight;
				}
				
			}
			protected set
			{
				if(lookAtController_ == null)
				{
					fakeWeight_ = value;
				}
				else
				{
					lookAtController_.weight = value;
				}
			}
		}

		private LookAtController lookAtController_;
		private float fakeWeight_;

		public FinalIkLookAt(LookAtController lookAtController)
		{
			lookAtController_ = lookAtController;
		}
	}
}
