/*
 * Tracks the weapon objects mounted under a figure's right and left weapon roots and swaps them
 * when equipment changes. At startup it adopts weapons already named RightMain or LeftMain under
 * those roots, and builds from the inventory only when none were found. Equip and unequip
 * responses later replace or release them. Animation frame events can mount a temporary object on
 * a root; the main weapon is hidden by renaming it with a leading underscore until
 * deleteEquipmentPrefab restores it. Weapon trails start from a skill's effect id and end when a
 * skill runs or is cancelled, on the right-hand weapon only.
 */
using UnityEngine;
using System.Collections.Generic;
using UniRx;
using Cysharp.Threading.Tasks;
using static CharacterSystem.AvatarPartsInfo;
using Command;

/// <summary>
/// 装備に関するクラス
/// </summary>

public partial class FigureEquipment : FigureCommandResponseHandler
{
  private const string RIGHT_HAND_WEAPON_NAME = "RightMain";
  private const string LEFT_HAND_WEAPON_NAME = "LeftMain";

  /// <summary>
  /// Current main weapon per root, at most one each; a root whose model has no Weapon component has
  /// no entry.
  /// </summary>
  private Dictionary<AvatarPartsType, Weapon> mainWeapon_ = new Dictionary<AvatarPartsType, Weapon>(2);
  /// <summary>
  /// Objects mounted by animation frame events, keyed by root; an entry blocks another mount on
  /// that root until deleteEquipmentPrefab removes it.
  /// </summary>
  private Dictionary<AvatarPartsType, GameObject> subEquipment_ = new Dictionary<AvatarPartsType, GameObject>(2);

  /// <summary>
  /// Set while changeWeapon runs; a second change request arriving meanwhile returns at once and is
  /// dropped, not queued.
  /// </summary>
  private bool isChangeMainWeapon_ = false;

  protected override async UniTask afterInitAsync()
  {
    setmainWeaponInit(AvatarPartsType.RightWeaponRoot, RIGHT_HAND_WEAPON_NAME);
    setmainWeaponInit(AvatarPartsType.LeftWeaponRoot, LEFT_HAND_WEAPON_NAME);

    // Inventory equipment is loaded only when neither root held a named weapon, so a single
    // prebuilt weapon suppresses loading for both hands.
    if(mainWeapon_.Count == 0)
    {
      await changeWeaponByItem(figureData_.Inventory.Equipment.Weapon);

      if (figureData_.Inventory.Equipment.IsLeftHandEquipped)
      {
        await changeWeaponByItem(figureData_.Inventory.Equipment.LeftHand);
      }
    }

    figure_.OnAnimationFrameEvent.Subscribe(onAnimationFrameEvent).AddTo(gameObject);
  }

  private void setmainWeaponInit(AvatarPartsType avatarPartsType, string handMain)
  {
    Transform root;

    if(figure_.Avatar.TryGetParts(avatarPartsType, out root))
    {
      if(root && root.childCount > 0)
      {
        var weapon = root.Find(handMain);
        
        if(weapon)
        {
          if(weapon.TryGetComponent<Weapon>(out var weaponComp))
          {
            mainWeapon_.Add(avatarPartsType, weaponComp);
          }
        }
      }
    }
  }

  /// <summary>
  /// Touches only the right-hand weapon; a left-hand entry is left as it is.
  /// </summary>
  private void setActiveMainWeapon(bool active)
  {
    if(mainWeapon_.TryGetValue(AvatarPartsType.RightWeaponRoot, out var weapon))
    {
      weapon.gameObject.SetActiveEx(active);
    }
  }

  private void onActionSkill(ActionSkillResponse res)
  {
    inactiveWeaponTrail();
  }

  private void onActionSkillCancel()
  {
    inactiveWeaponTrail();
  }

  private void onChangeEquipment(ChangeEquipmentResponse res)
  {
    var item = figureData_.Inventory.ItemBox.GetItemById(res.ItemId);

    switch (res.Method)
    {
      case ChangeEquipmentResponse.Types.MethodType.Equip:
        // Started without awaiting; if another change is still running, this equip returns without
        // effect.
        changeWeaponByItem(item).Forget();
        break;

      case ChangeEquipmentResponse.Types.MethodType.Unequip:
        unequipByItem(item);
        break;
    }
  }

  /// <summary>
  /// Maps an equipment slot to its weapon root: TwoHand shares the right root with RightHand, and
  /// any other type throws. For example LeftHand gives LeftWeaponRoot, which
  /// avatarPartsToWeaponName turns into LeftMain.
  /// </summary>
  private AvatarPartsType equipmentTypeToAvatarParts(Game.EquipmentType equipmentType)
  {
    switch(equipmentType)
    {
      case Game.EquipmentType.RightHand:
      case Game.EquipmentType.TwoHand:
        return AvatarPartsType.RightWeaponRoot;
      
      case Game.EquipmentType.LeftHand:
        return AvatarPartsType.LeftWeaponRoot;

      default:
        throw new System.Exception($"Unsupported equipmentType. EquipmentType: {equipmentType}");
    }
  }

  private string avatarPartsToWeaponName(AvatarPartsType avatarPartsType)
  {
    switch(avatarPartsType)
    {
      case AvatarPartsType.RightWeaponRoot:
        return RIGHT_HAND_WEAPON_NAME;

      case AvatarPartsType.LeftWeaponRoot:
        return LEFT_HAND_WEAPON_NAME;

      default:
        throw new System.Exception($"Unsupported avatarPartsType. AvatarPartsType: {avatarPartsType}");
    }
  }

  /// <summary>
  /// Releases and forgets the weapon on the item's root; nothing happens if that root holds no main
  /// weapon.
  /// </summary>
  private void unequipByItem(Game.IReadOnlyItemData item)
  {
    var avatarPartsType = equipmentTypeToAvatarParts(item.EquipmentParam.EquipmentType);

    if(mainWeapon_.TryGetValue(avatarPartsType, out var weapon))
    {
      Toybox.Release(weapon.gameObject);
      mainWeapon_.Remove(avatarPartsType);
    }
  }

  private UniTask changeWeaponByItem(Game.IReadOnlyItemData item)
  {
    var avatarPartsType = equipmentTypeToAvatarParts(item.EquipmentParam.EquipmentType);
    var equipmentObjectName = avatarPartsToWeaponName(avatarPartsType);

    return changeWeapon(item.EquipmentParam.Model, equipmentObjectName, avatarPartsType, item.EquipmentParam.IsWeapon);
  }

  private async UniTask changeWeapon(string modelPrefab, string equipmentObjectName, AvatarPartsType partsType, bool isWeapon)
  {
    if(isChangeMainWeapon_)
    {
      return;
    }

    // These returns come before the guard is set, so they need no reset.
    if(string.IsNullOrEmpty(modelPrefab) || !figure_.Avatar.TryGetParts(partsType, out var weaponRoot))
    {
      return;
    }

    isChangeMainWeapon_ = true;

    try
    {

    // The old weapon is released before the new one is created, so during the await the root has
    // no entry in mainWeapon_.
    if(mainWeapon_.TryGetValue(partsType, out var weapon))
    {
      Toybox.Release(weapon.gameObject);
      mainWeapon_.Remove(partsType);
    }

    var newWeaponObj = await Toybox.Instance.CreateEquipment(modelPrefab, this.GetCancellationTokenOnDestroy());
    newWeaponObj.name = equipmentObjectName;
    newWeaponObj.transform.SetParent(weaponRoot);
    newWeaponObj.transform.localPosition = Vector3.zero;
    newWeaponObj.transform.localRotation = Quaternion.identity;
    
    // キーフレームを移す挙動
    await UniTask.Yield();
    
    // Rebinding happens only after the new object is parented, zeroed and a frame has passed.
    figure_.CharaAnime.Rebind();

    if(newWeaponObj.TryGetComponent<Weapon>(out var weaponScript))
    {
      mainWeapon_.Add(partsType, weaponScript);
    }

    if(TryGetComponent<FigureHitBox>(out var figureHitBox))
    {
      figureHitBox.RegisterHitBox();
    }

    figure_.Avatar.UpdateParts();

    // Reinitialises subscribe components on every main weapon, not only the new one, so handlers
    // on an unchanged hand are constructed and initialised again.
    await initSubscribeComponent(figure_, figureViewModel_, gameBoard_);
    }
    finally
    {
      // Cleared even when creation throws or is cancelled; otherwise every later change would be
      // refused.
      isChangeMainWeapon_ = false;
    }
  }

  private async UniTask setEquipmentPrefab(AnimationFrameEvent eve)
  {
    // Only one temporary object per root; a repeated event for the same root is ignored.
    if(subEquipment_.ContainsKey(eve.Option.Parts))
    {
      return;
    }

    if(!figure_.Avatar.TryGetParts(eve.Option.Parts, out var equipmentRoot))
    {
      throw new System.Exception($"{eve.Option.Parts}が存在しません");
    }

    var equipmentObjectName = avatarPartsToWeaponName(eve.Option.Parts);

    if(figure_.Avatar.TryGetParts(eve.Option.Parts, out var weaponRoot))
    {
      var weaponObj = weaponRoot.Find(equipmentObjectName);

      if(weaponObj)
      {
        // Renaming with a leading underscore, e.g. RightMain to _RightMain, frees the plain name
        // for the new object and lets deleteEquipmentPrefab find the hidden weapon again.
        weaponObj.name = "_" + equipmentObjectName;
        weaponObj.gameObject.SetActive(false);
      }
    }

    var equipmentObj = await Toybox.Instance.CreateEquipment(eve.Key, this.GetCancellationTokenOnDestroy());
    // Checked again after the await because another call for the same root may have finished
    // first; the extra object is then released.
    if(subEquipment_.ContainsKey(eve.Option.Parts))
    {
      Toybox.Release(equipmentObj);
      return;
    }
    equipmentObj.name = equipmentObjectName;
    equipmentObj.transform.SetParent(equipmentRoot);
    equipmentObj.transform.localPosition = Vector3.zero;
    equipmentObj.transform.localRotation = Quaternion.identity;

    subEquipment_.Add(eve.Option.Parts, equipmentObj);

    // キーフレームを移す挙動
    await UniTask.Yield();

    figure_.CharaAnime.Rebind();

    figure_.Avatar.UpdateParts();
  }

  private void deleteEquipmentPrefab(AnimationFrameEvent eve)
  {
    var weaponObjectName = avatarPartsToWeaponName(eve.Option.Parts);
    
    if(figure_.Avatar.TryGetParts(eve.Option.Parts, out var weaponRoot))
    {
      var weaponObj = weaponRoot.Find("_" + weaponObjectName);

      if(weaponObj)
      {
        weaponObj.name = weaponObjectName;
        weaponObj.gameObject.SetActive(true);
      }
    }

    // Expects an entry added by setEquipmentPrefab; the dictionary indexer throws
    // KeyNotFoundException when none exists.
    Toybox.Release(subEquipment_[eve.Option.Parts]);
    subEquipment_.Remove(eve.Option.Parts);
  }

  /// <summary>
  /// For each main weapon in turn, constructs and initialises every FigureCommandResponseHandler
  /// among its ISubscribeComponent children, inactive ones included. It waits for all those Init
  /// tasks, then calls SetupSubscribe on every such component, handler or not.
  /// </summary>
  private async UniTask initSubscribeComponent(IReadOnlyFigure figure, IFigureViewModel figureViewModel, GameBoard gameBoard)
  {
    foreach(var weapon in mainWeapon_)
    {
      var subscribeComponents = weapon.Value.GetComponentsInChildren<ISubscribeComponent>(true);

      // A weapon with no subscribe components is skipped; later weapons still get their setup.
      if(!subscribeComponents.Valid())
      {
        continue;
      }

      var tasks = new List<UniTask>();

      foreach(var c in subscribeComponents)
      {
        if(c is FigureCommandResponseHandler handler)
        {
          handler.Construct(figure, figureViewModel, gameBoard);
          tasks.Add(handler.Init());
        }        
      }

      await UniTask.WhenAll(tasks);

      foreach(var c in subscribeComponents)
      {
        c.SetupSubscribe();
      }
    }
  }

  private async UniTask activeWeaponTrail(string weaponEffectId)
  {
    // An empty id falls back to the current action skill's weapon effect when the context is valid
    // and has one.
    if(weaponEffectId.IsNullOrEmpty())
    {
      var context = figureData_.GetCurrentActionContext();

      if(context.IsValid && context.ActionSkill.IsValidWeaponEffect)
      {
        weaponEffectId = context.ActionSkill.WeaponEffectId;
      }
    }
    
    if(weaponEffectId.IsNullOrEmpty())
    {
      return;
    }

    var slashSpawnerProfile = await Toybox.Instance.LoadSlashSpawnerInfo(weaponEffectId, figure_.CancellationTokenWhenDestroyed);

    if(slashSpawnerProfile == null)
    {
      return;
    }

    // The effect runs on the character operator even when there is no right-hand weapon to start.
    figure_.Avatar.CharacterOperator.ExecuteWeaponEffect(slashSpawnerProfile.Info);

    if(mainWeapon_.TryGetValue(AvatarPartsType.RightWeaponRoot, out var weapon))
    {
      weapon.EffectStart(figure_.Avatar.ModelCenter);
    }
  }

  private void inactiveWeaponTrail()
  {
    if(mainWeapon_.TryGetValue(AvatarPartsType.RightWeaponRoot, out var weapon))
    {
      weapon.EffectEnd();
    }
  }
}
