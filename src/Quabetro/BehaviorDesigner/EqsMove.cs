/*
 * Moves the figure to the position picked by the figure's environment query. At awake, each child
 * action in actions is bound to this task's GameObject, Transform and Owner and awakened. At each
 * move start the children are cast to EnvQueryTest and handed, with the generator type, radius and
 * spacing, to the query, whose best result becomes the destination.
 */
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using Pathfinding;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using UnityEngine.Rendering;
using Action = BehaviorDesigner.Runtime.Tasks.Action;
using Object = UnityEngine.Object;
using Quaternion = UnityEngine.Quaternion;
using Vector3 = UnityEngine.Vector3;
using Tooltip = BehaviorDesigner.Runtime.Tasks.TooltipAttribute;

namespace Quabetro.BehaviorDesigner
{
    /// <summary>
    /// EqsMove : 指定したEnvironment Query systemを使ってアクションを実行するアクション.
    /// 注意: コンストラクタでShared定義を使うと、システムの処理が通らなくなるので、
    /// Sharedを定義したい場合は、この初期化クラスから定義してください.
    /// </summary>

    public class EqsMove : MoveToPosition
    {
        public EnvQuery.EnvQueryGeneratorType GeneratorType = EnvQuery.EnvQueryGeneratorType.OnCircle;
        public float Radius = 4;
        public float SpaceBetween = 1;

        [InspectTask] public Action[] actions;

        [Tooltip("Should the tasks be labeled within the graph?")]
        public bool graphLabel;

        private EnvQuery envQuery_ => figureAi_.EnvQuery;

        protected override void onAwake()
        {
            base.onAwake();
            // Each child gets its GameObject, Transform and Owner first and is then awakened, in
            // array order.
            foreach (var childAction in actions)
            {
                childAction.GameObject = gameObject;
                childAction.Transform = transform;
                childAction.Owner = Owner;
                childAction.OnAwake();
            }
        }


        protected override void statusStart()
        {
            //stateにEnvQueryを作成
            List<EnvQueryTest> tests = actions.Select(x => (EnvQueryTest) x).ToList();
            // The query object belongs to figureAi_, so these settings overwrite whatever another
            // task last set on it.
            envQuery_.GeneratorType = GeneratorType;
            envQuery_.Radius = Radius;
            envQuery_.SpaceBetween = SpaceBetween;
            envQuery_.Initialize(tests);

            base.statusStart();
        }

        protected override Vector3 calcDestination()
        {
            return envQuery_.CalculateBestResultPosition();
        }
    }
}
