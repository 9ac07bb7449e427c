// Stand-in for the A* Pathfinding Project's local avoidance components (Pathfinding.RVO: RVOController, RVOLayer, RVOObstacle, IAgent).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding.RVO
{
    [Flags]
    public enum RVOLayer
    {
        DefaultAgent = 1 << 0,
        DefaultObstacle = 1 << 1,
        Layer2 = 1 << 2,
        Layer3 = 1 << 3,
        Layer4 = 1 << 4,
    }

    public interface IAgent
    {
        Vector2 CalculatedTargetPoint { get; }
    }

    /// <summary>Holds the avoidance settings; there is no avoidance, so its velocity is the RichAI's.</summary>
    public class RVOController : MonoBehaviour, IAgent
    {
        public RVOLayer layer = RVOLayer.DefaultAgent;
        public RVOLayer collidesWith = (RVOLayer)(-1);
        public float priority = 0.5f;

        public IAgent rvoAgent => this;

        public Vector3 velocity => GetComponent<RichAI>() is RichAI ai && ai ? ai.velocity : Vector3.zero;

        Vector2 IAgent.CalculatedTargetPoint
        {
            get { var p = transform.position + velocity; return new Vector2(p.x, p.z); }
        }
    }

    /// <summary>Base of obstacle shapes: when enabled it asks CreateObstacles for its polygons (AddObstacle) and keeps them.</summary>
    public abstract class RVOObstacle : MonoBehaviour
    {
        public RVOLayer layer = RVOLayer.DefaultObstacle;

        protected readonly List<(Vector3[] vertices, float height)> addedObstacles = new List<(Vector3[], float)>();

        protected abstract bool StaticObstacle { get; }
        protected abstract bool ExecuteInEditor { get; }
        protected abstract bool LocalCoordinates { get; }
        protected virtual float Height => 1;

        protected abstract bool AreGizmosDirty();
        protected abstract void CreateObstacles();

        protected void AddObstacle(Vector3[] vertices, float height)
        {
            if (LocalCoordinates) vertices = Array.ConvertAll(vertices, v => transform.TransformPoint(v));
            addedObstacles.Add((vertices, height));
        }

        void OnEnable()
        {
            addedObstacles.Clear();
            CreateObstacles();
        }

        void OnDisable() => addedObstacles.Clear();
    }
}
