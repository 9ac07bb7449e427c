/*
 * Steers the particles of FollowerObject toward the particles of TargetFollowObject each frame.
 * Update copies both systems' live particles into buffers sized to their max counts, adds to each
 * follower's velocity a pull toward a target point, and writes the followers back. Single mode
 * pulls every follower toward the average position of all target particles. Avg mode splits the
 * followers into consecutive groups and assigns one target particle to each group. The pull
 * strength comes from FollowSpeedCurve evaluated at the distance.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(ParticleSystem))]
public class ParticleTracker : MonoBehaviour
{
    [Header("Follow Min distance"),Tooltip("when current distance over this value will start auto follow target.But when distance was over the Follow Max Distance will lose control")]
    public float FollowMinDistance = 0;
    [Header("Follow Max distance"),Tooltip("When distance was over the Follow Max Distance will lose control")]
    public float FollowMaxDistance = 10;
    [Tooltip("Single=All particle follow one particle.\nAvg=Automatically calculates the number of particles and follows the specified object evenly")]
    public ParticleFollowMode FollowMode = ParticleFollowMode.Single;

    public ParticleSystem TargetFollowObject; //that will be follow object for self particle. like parent.
    public ParticleSystem FollowerObject; //that will be follower. like parent of the parent.

    [Header("Follow Speed Curve"),Tooltip("Time=Follow Distance, Value=Follow Speed")]
    public AnimationCurve FollowSpeedCurve;


    ParticleSystem.Particle[] followTargetParticles_;
    ParticleSystem.Particle[] selfParticles_;

    public enum ParticleFollowMode
    {
        Single,
        Avg
    }

    private void Awake()
    {
        // Both systems are required; the component removes itself if either is missing.
        if (TargetFollowObject == null || FollowerObject == null)
        {
            Destroy(this);
        }
        if (FollowSpeedCurve == null)
            FollowSpeedCurve = AnimationCurve.Linear(FollowMinDistance, 0, FollowMaxDistance, 1);
    }

    public void Update()
    {
        InitializeIfNeeded();
        switch (FollowMode)
        {
            case ParticleFollowMode.Single:
                followWithSingleMode();
                break;
            case ParticleFollowMode.Avg:
                followWithAvgMode();
                break;
            default:
                break;
        }

    }

    void InitializeIfNeeded()
    {
        initParticle(ref followTargetParticles_, TargetFollowObject);
        initParticle(ref selfParticles_, FollowerObject);
    }

    private void initParticle(ref ParticleSystem.Particle[] particles,ParticleSystem sourceParticle)
    {
        // Buffers are reallocated only when too small, so they grow with maxParticles but never
        // shrink.
        if (particles == null || particles.Length < sourceParticle.main.maxParticles)
        {
            particles = new ParticleSystem.Particle[sourceParticle.main.maxParticles];
        }
    }

    private void followWithSingleMode()
    {
        int targetParticleCount = TargetFollowObject.GetParticles(followTargetParticles_);
        int selfParticleCount = FollowerObject.GetParticles(selfParticles_);

        if (targetParticleCount == 0)
            return;

        Vector3 totalPos = Vector3.zero;
        if (targetParticleCount == 1)
        {
            totalPos = followTargetParticles_[0].position;
        }
        else
        {
            for (int t = 0; t < targetParticleCount; t++)
            {
                totalPos += followTargetParticles_[t].position;
            }
            // Averages the positions, e.g. targets at x = 0 and x = 4 give a center at x = 2.
            totalPos = new Vector3(totalPos.x / targetParticleCount, totalPos.y / targetParticleCount, totalPos.z / targetParticleCount);
        }

        for (int i = 0; i < selfParticleCount; i++)
        {
            updatePerParticleVelocity(totalPos, ref selfParticles_[i]);
        }

        // Only the count read back is written, so buffer slots beyond it are not applied.
        FollowerObject.SetParticles(selfParticles_, selfParticleCount);
    }

    private void followWithAvgMode()
    {
        int followTargetNum = TargetFollowObject.GetParticles(followTargetParticles_);
        int selfParticleCount = FollowerObject.GetParticles(selfParticles_);

        if (followTargetNum == 0)
            return;

        // Group size is one less than the number of followers per target, and at least 1. Example:
        // 10 followers and 3 targets give 10 / 3 - 1 = 2, so followers 0-1 go to target 0, 2-3 go
        // to target 1, and 4-9 go to target 2, since the index is capped at the last target.
        int particlesCountEachFollowPairs = Mathf.Max((selfParticleCount / followTargetNum) - 1, 1);
        Vector3 updatePos = Vector3.zero;
        int finishUpdatePosCount = 0;
        int specialPairIndex = 0;

        for (int i = 0; i < selfParticleCount; i++)
        {
            updatePos = followTargetParticles_[specialPairIndex].position;
            updatePerParticleVelocity(updatePos, ref selfParticles_[i]);
            finishUpdatePosCount++;

            // After each full group the counter starts again and the index moves up by one,
            // capped at the last target particle.
            if (finishUpdatePosCount >= particlesCountEachFollowPairs)
            {
                specialPairIndex = Mathf.Min(specialPairIndex + 1, followTargetNum - 1);
                finishUpdatePosCount = 0;
            }

        }
        FollowerObject.SetParticles(selfParticles_, selfParticleCount);
    }

    void updatePerParticleVelocity(Vector3 targetPos, ref ParticleSystem.Particle particle)
    {

        var distance = Vector3.Distance(targetPos, particle.position);
        if (isNeedFollow(distance))
        {
            // The pull is added every frame without deltaTime, so a particle keeps accelerating
            // while it stays beyond FollowMinDistance.
            particle.velocity += (targetPos - particle.position).normalized * FollowSpeedCurve.Evaluate(distance);
        }

        //lost control to prevent from preatly move.
        if (distance > FollowMaxDistance)
        {
            // Applied after the pull, this cuts the velocity to 14.4% each frame while the
            // particle is past FollowMaxDistance.
            particle.velocity *= 0.144f;
        }
    }

    bool isNeedFollow(float distance)
    {
        return distance > FollowMinDistance;
    }
}
