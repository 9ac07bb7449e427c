/*
 * Wraps one avatar GameObject: the constructor gathers its painter, operator pack, look-at,
 * PuppetMaster and parts components once and exposes them as properties. Parts lookups go to
 * AvatarPartsInfo and return empty results when that component is absent, while ModelRoot and
 * BodyDir read it directly. A ParentConstraint added to the avatar lets SetSyncPosition pin it to
 * another transform until ClearSyncPosition removes every source.
 */
using CharacterSystem;
using Cinemachine;
using RootMotion.Dynamics;
using RootMotion.FinalIK;
using System;
using UnityEngine;
using UnityEngine.Animations;

public class AvatarInfo : IDisposable
{
    public CharacterOperatorPack CharacterOperator { get; private set; } = new CharacterOperatorPack();
    public LookAtIkGazePoint RMGazePoint { get; private set; }
    public LookAtIK RMLookAtIK { get; private set; }
    public LookAtController RMLookAtController { get; private set; }
    public PuppetMaster RMPuppetMaster { get; private set; }

    /// <summary>
    /// Precondition: the avatar carries an AvatarPartsInfo, since these two getters read it without
    /// a null check.
    /// </summary>
    public Transform ModelRoot { get => avatarPartsInfo_.ModelRoot; }
    public AvatarPartsInfo.BodyDirType BodyDir { get => avatarPartsInfo_.BodyDir; }
    public Transform ModelCenter { get; private set; }
    public MaterialPainter MaterialPainter { get; private set; }

    AvatarPartsInfo avatarPartsInfo_;
    ParentConstraint parentConstraint_;


    public AvatarInfo(GameObject avatar)
    {
        // The avatar must carry a MaterialPainter, because Init is called on it unconditionally
        // before anything else is set up.
        MaterialPainter = avatar.GetComponent<MaterialPainter>();
        MaterialPainter.Init();

        CharacterOperator.Init(avatar);

        parentConstraint_ = avatar.AddComponentSingle<ParentConstraint>();

        // PuppetMaster取得の固有処理
        Transform root = avatar.transform.parent == null ? avatar.transform : avatar.transform.parent;
        // The search starts at the avatar's parent when there is one, so a PuppetMaster elsewhere
        // under that parent is also found. Without a parent, only the avatar's own hierarchy is
        // searched.
        RMPuppetMaster = root.GetComponentInChildren<PuppetMaster>();

        RMLookAtController = avatar.GetComponent<LookAtController>();
        RMLookAtIK = avatar.GetComponent<LookAtIK>();
        RMGazePoint = avatar.GetComponent<LookAtIkGazePoint>();
        avatarPartsInfo_ = avatar.GetComponent<AvatarPartsInfo>();

        // A missing AvatarPartsInfo is only logged. Construction continues, and the TryGet methods
        // then report nothing found.
        if (avatarPartsInfo_ == null)
        {
            Debug.LogError($"{avatar.name} Get AvatarPartsInfo Fail");
        }

        // When the Center part is absent, ModelCenter stays null and the exception is logged
        // rather than thrown.
        if (TryGetParts(AvatarPartsInfo.AvatarPartsType.Center, out var center))
        {
            ModelCenter = center;
        }
        else
        {
            Debug.LogException(new Exception($"{avatar.name} : 中心点の Transform 'Center' が見つからない"));
        }
    }

    public void Dispose()
    {
    }

    public void UpdateParts()
    {
        avatarPartsInfo_?.UpdateAllPartsInfo();
    }

    public bool TryGetParts(AvatarPartsInfo.AvatarPartsType type, out Transform parts)
    {
        if (avatarPartsInfo_ == null)
        {
            parts = null;
            return false;
        }

        return avatarPartsInfo_.TryGetParts(type, out parts);
    }
    public bool TryGetParts(string type, out Transform parts, bool errorIfNotFound = true)
    {
        if (avatarPartsInfo_ == null)
        {
            parts = null;
            return false;
        }

        return avatarPartsInfo_.TryGetParts(type, out parts, errorIfNotFound);
    }

    public bool TryGetPartsByMesh(AvatarPartsInfo.AvatarPartsType type, out Transform meshObject)
    {
        if (avatarPartsInfo_ == null)
        {
            meshObject = null;
            return false;
        }

        return avatarPartsInfo_.TryGetPartsByMesh(type, out meshObject);
    }

    /// <summary>
    /// Without AvatarPartsInfo, the key is the string ExtractBracketString yields for the
    /// transform, or "Body" when that is null or empty.
    /// </summary>
    public string GetPartsKey(Transform part)
    {
        if (avatarPartsInfo_ == null)
        {
            var name = part.ExtractBracketString();
            if (!string.IsNullOrEmpty(name))
            {
                return name;
            }

            return "Body";
        }

        return avatarPartsInfo_.GetPartsKey(part);
    }

    /// <summary>
    /// True while the constraint holds at least one source, that is, between SetSyncPosition and
    /// ClearSyncPosition.
    /// </summary>
    public bool IsSyncPosition => parentConstraint_.sourceCount > 0;
    public void SetSyncPosition(
        Transform sourceTransform,
        Vector3 translationOffset,
        Vector3 rotationOffset,
        Axis translationAxis,
        Axis rotationAxis,
        float weight = 1.0f)
    {
        // With this setting on, the source is followed through ParentConstraint chains by taking
        // each object's first source. For example, A constrained to B and B constrained to an
        // unconstrained C gives C. The walk stops at no constraint, zero sources or a null first
        // source.
        if( QuabetroSetting.HackRetargetParentConstraint )
        {
            var current = sourceTransform.gameObject;
            while(true)
            {
                var constraint = current.GetComponent<ParentConstraint>();
                if (constraint == null || constraint.sourceCount == 0)
                {
                    break;
                }
                var newSource = constraint.GetSource(0).sourceTransform;
                if( newSource == null )
                {
                    break;
                }
                current = newSource.gameObject;
            }
            sourceTransform = current.transform;
        }

        // The source is appended with weight 1. Offsets are then written to index 0, and the
        // constraint is activated with the given overall weight.
        parentConstraint_.AddSource(new ConstraintSource()
        {
            sourceTransform = sourceTransform,
            weight = 1.0f,
        });
        parentConstraint_.SetTranslationOffset(0, translationOffset);
        parentConstraint_.SetRotationOffset(0, rotationOffset);
        parentConstraint_.translationAxis = translationAxis;
        parentConstraint_.rotationAxis = rotationAxis;
        parentConstraint_.weight = weight;
        parentConstraint_.constraintActive = true;
    }
    public void ClearSyncPosition()
    {
        // Removing index 0 until the count reaches zero clears every source, however many
        // SetSyncPosition added.
        while (IsSyncPosition)
        {
            parentConstraint_.RemoveSource(0);
        }

        // The at-rest translation and rotation are zeroed before the constraint is deactivated.
        parentConstraint_.translationAtRest = Vector3.zero;
        parentConstraint_.rotationAtRest = Vector3.zero;

        parentConstraint_.constraintActive = false;
    }
}
