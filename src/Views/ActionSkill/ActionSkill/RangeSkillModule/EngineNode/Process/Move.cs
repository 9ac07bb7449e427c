/*
 * Launches the skill object along its forward direction using a Rigidbody. A straight move sets
 * the velocity and finishes at once. A parabolic move also sets an upward speed and starts a loop
 * that swaps Unity gravity for a computed value. That move finishes only when the object has
 * travelled ParabolaDistance on the XZ plane. The gravity loop keeps running after process
 * returns, until the skill object is destroyed.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineBuilder;
using Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Condition;
namespace Views.ActionSkill.ActionSkill.RangeSkillModule.EngineNode.Process
{
    public class Move : NodePathPathProcess<MoveInfo, MoveResult>
    {
        private Rigidbody rigidbody_;
        public Move(MoveInfo processInfo, ProcessInfoPack processInfoPack) : base(processInfo, processInfoPack)
        {
        }

        protected override async UniTask<MoveResult> process()
        {
            MoveResult result = new MoveResult();
            GameObject skill = ProcessInfoPack.SkillObject;
            setupRigidbody(skill);

            if (!processInfo_.IsParabola)
            {
                // Non-parabola case: the forward velocity set above stays in place, and the
                // process ends without waiting.
                return result;
            }
            parabolaSetting();
            Vector2 oriXzPlanePosition = getXzPlanePosition(skill);
            // Measures horizontal distance only, so height gained on the arc does not count toward
            // ParabolaDistance. The await throws if the skill object is destroyed first.
            while (Vector2.Distance(getXzPlanePosition(skill), oriXzPlanePosition) < processInfo_.ParabolaDistance)
            {
                await UniTask.WaitForFixedUpdate(skill.GetCancellationTokenOnDestroy());
            }

            return result;
        }

        private void setupRigidbody(GameObject skill)
        {
            rigidbody_ = skill.AddComponentSingle<Rigidbody>();
            // Gravity is on only for parabolas, where correctionRigidGravity offsets
            // Physics.gravity.
            rigidbody_.useGravity = processInfo_.IsParabola;
            rigidbody_.velocity = skill.transform.forward.normalized * processInfo_.Speed;
        }

        /// <summary>
        /// Speed must be non-zero, since the flight time divides by it. Example: distance 10, speed
        /// 5 and height 3 give 2 s of flight, 1 s to the apex, vertical speed 6 and gravity 6.
        /// </summary>
        private void parabolaSetting()
        {
            const float initialForwardAndUpMoveSecond = 0.5f;
            float flyingTimeSec = processInfo_.ParabolaDistance / processInfo_.Speed;
            float timeToReachApogee = flyingTimeSec * initialForwardAndUpMoveSecond;
            //本来移動できる予定の垂直方向に移動したい距離
            float initialVelocityY = processInfo_.ParabolaHeight * 2 / timeToReachApogee;
            Vector3 velocity = ProcessInfoPack.SkillObject.transform.forward.normalized * processInfo_.Speed;
            velocity.y = initialVelocityY;
            rigidbody_.velocity = velocity;

            // With upward speed v = 2H/t and this deceleration v/t, the object climbs v*t/2 = H
            // before falling, so the apex height equals ParabolaHeight.
            float gravity = initialVelocityY / timeToReachApogee;

            correctionRigidGravity(gravity).Forget();
        }

        private async UniTask correctionRigidGravity(float gravity)
        {
            float upForce = gravity * rigidbody_.mass;
            Vector3 gravityForce = UnityEngine.Physics.gravity * rigidbody_.mass;
            // Each fixed step pushes up by (Physics.gravity magnitude minus gravity) times mass.
            // With gravity 6, Physics.gravity.y -9.81 and mass 1, force.y is 3.81, so the net
            // downward pull is 6 instead of 9.81.
            Vector3 force = new Vector3(0, -upForce - gravityForce.y, 0);
            
            while (true)
            {
                rigidbody_.AddForce(force);
                await UniTask.WaitForFixedUpdate(ProcessInfoPack.SkillObject.GetCancellationTokenOnDestroy());
            }
        }

        private static Vector2 getXzPlanePosition(GameObject skill) =>
            new Vector2(skill.transform.position.x, skill.transform.position.z);
    }

    public class MoveInfo : INodePathProcessInfo<MoveResult>, INodeElementImplement<Move>
    {
        public float Speed;

        public bool IsParabola;
        public float ParabolaHeight;
        public float ParabolaDistance;

        public override INodePathProcessInfo Clone() => new MoveInfo()
        {
            NeedWait = NeedWait,
            Speed = Speed,
            IsParabola = IsParabola,
            ParabolaHeight = ParabolaHeight,
            ParabolaDistance = ParabolaDistance,
        };
    }

    public class MoveResult : INodePathProcessResult { }
}
