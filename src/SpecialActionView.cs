/*
 * Drives the action-shortcut HUD: the player's two skill slots, a pack of party action slots, and
 * a list of cooldown slots cloned from a template. Awake wires every input. When the player's
 * figure is created, its view model is stored and its cooldown and skill-use events are routed
 * here. Shortcut-mode changes then refill either the player's weapon and common skill slots (None)
 * or the party slots (Party), and selection-index changes move the highlight within the party
 * pack. Cooldowns reach a slot by matching its IdentificationKey against the response's ActionKey.
 */
using System;
using System.Threading;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using UniRx;
using Cysharp.Threading.Tasks;
using Quabetro.Middleware;
using static Quabetro.Middleware.GameMaster;
using Game;
using TMPro;
using UnityEngine.UI;
using Views.GameResidentUi.SpecialActionView;
using Master;

public class SpecialActionView : MonoBehaviour
{
	[NaughtyAttributes.Label("プレイヤーのスキルの表示リスト")]
	[SerializeField]
	List<ActionSlotPanel> playerActionSlotList_;

	[NaughtyAttributes.Label("仲間のスキルの表示リスト")]
	[SerializeField]
	private PartyActionSlots partyActionSlot_;

	[NaughtyAttributes.Label("Debug Active")]
	[SerializeField]
	private GameObject debugActiveController_;

	/// <summary>
	/// Null until the player's figure is created; doChangePartyActionSlot dereferences it, so every
	/// path into that method must run after it is set.
	/// </summary>
	IFigureViewModel figureViewModel_;

	/// <summary>
	/// One entry per clone of the CooldownSlot template; onChangeCooldownSlotNum keeps the count in
	/// line with a requested number.
	/// </summary>
	List<CooldownSlotData> cooldownSlots_ = new List<CooldownSlotData>();
	public GameObject CooldownSlot;

	void Awake()
	{
		// The player's figure fills the slots; its cooldowns and its party actions' decisions show on them.
		GameMaster.GameBoard.OnCreateFigureByPlayer.Subscribe(res =>
		{
			// Must be stored before updateActionSlot below, which reads it through
			// doChangePartyActionSlot.
			figureViewModel_ = res.FigureViewModel;
			figureViewModel_.OnUpdateCooldown.Subscribe(onSetPlayerActionCooldown).AddTo(gameObject);
			figureViewModel_.OnUseActiveSkill.Subscribe(_ => onDecidePartyAction()).AddTo(gameObject);
			updateActionSlot().Forget();
			// The armed skill (the skill slot's cursor, or an equip into the armed slot) refills the player's slots.
			res.FigureData.Inventory.ObserveEveryValueChanged(v => v.SkillSlot.CurrentSkill).Skip(1)
				.Subscribe(_ => doChangePartyActionSlot(Player.ActionShortcutMode.None).Forget()).AddTo(gameObject);
		}).AddTo(gameObject);
		// The party's members (the player's group) show their cooldowns.
		GameMaster.GameBoard.OnCreateCharacter.Where(res => res.FigureData.Party.GroupId == 1 && !res.FigureData.IsPlayer)
			.Subscribe(onCreatePartyMember).AddTo(gameObject);
		// The guard drops mode changes that arrive before the player's figure exists, since
		// filling slots needs figureViewModel_.
		GameMaster.Player.OnActionShortcutMode.Where(_ => figureViewModel_ != null)
			.Subscribe(mode => doChangePartyActionSlot(mode).Forget()).AddTo(gameObject);
		// Captures the starting index so the first change knows which slot to unhighlight; the
		// closure then tracks the last index seen. For example, with index 0, selecting 2 calls
		// Select(2, 0) and index becomes 2.
		var index = GameMaster.Player.OnUpdatePartyActionSelect.Value.Index;
		GameMaster.Player.OnUpdatePartyActionSelect.Subscribe(select =>
		{
			onPartyActionIndex(select.Index, index);
			index = select.Index;
		}).AddTo(gameObject);

		// デバッグ用
		GameManager.Ui.ViewObservable.OnDebugSetViewActive.Where(res => res.SpecifyView == "PartyAction")
			.Subscribe(_ => debugActiveController_.SetActiveEx(!debugActiveController_.activeSelf)).AddTo(gameObject);
	}

	/// <summary>
	/// Fills the party pack first, then the player's slots. The None pass ends with DeSelect, so
	/// the filled party pack starts hidden behind the deselected one. With no party members, the
	/// Party pass returns at once.
	/// </summary>
	async UniTask updateActionSlot()
	{
		await doChangePartyActionSlot(Player.ActionShortcutMode.Party);
		doChangePartyActionSlot(Player.ActionShortcutMode.None).Forget();
	}

	void onCreatePartyMember(Command.CreateFigureResponse res)
	{
		// A member's cooldown key becomes "{ActionKey}:{figureId}". Party slots carry
		// "CommonSkillAction:{figureId}", so only that action's cooldowns light a slot.
		res.FigureViewModel.OnUpdateCooldown
			.Subscribe(cooldownRes => partyActionSlot_.StartCoolDown(res.FigureId, cooldownRes))
			.AddTo(gameObject);
	}

	/// <summary>
	/// Wraps one cloned cooldown slot. Finish starts true because CompletedTask counts as
	/// succeeded, so a fresh slot is free to use, and it stays false while an animation is pending.
	/// </summary>
	private class CooldownSlotData
	{
		public Image Icon;
		public Image Progress;

		GameObject self_;
		TextMeshProUGUI timeText_;

		UniTask progressTask_ = UniTask.CompletedTask;

		public bool Finish { get => progressTask_.Status == UniTaskStatus.Succeeded; }

		public CooldownSlotData(Image icon, Image progress, TextMeshProUGUI timeText, GameObject self)
		{
			Icon = icon;
			Progress = progress;
			timeText_ = timeText;
			self_ = self;

			// 初期化
			var color = Icon.color;
			color.a = 0;
			Icon.color = color;
			timeText_.text = string.Empty;
			Progress.gameObject.SetActive(false);
		}

		/// <summary>
		/// Showing always applies. Hiding is skipped while the player is in a fight or the progress
		/// bar is visible, so a running cooldown stays on screen.
		/// </summary>
		public void SetActive(bool active)
		{
			if (active)
			{
				self_.SetActiveEx(active);
				return;
			}

			if (GameMaster.Player.Figure.Infight || Progress.gameObject.activeSelf)
			{
				return;
			}

			self_.SetActiveEx(active);
		}

		public void Destroy()
		{
			UnityEngine.Object.Destroy(self_);
		}

		public void SetProgress(int activeFrame, System.Threading.CancellationToken token)
		{
			// Starts the animation without awaiting it; the stored task is what Finish inspects.
			progressTask_ = doProgressAnimation(activeFrame, token);
		}

		async UniTask doProgressAnimation(int activeFrame, System.Threading.CancellationToken token)
		{
			SetActive(true);

			// Progress advances once per fixed update. For example, activeFrame 120 gives 1/120
			// per step, about 120 steps, and totalSecond = 2. The text reads 2 while progress
			// stays at or below 0.5 and 1 after that. activeFrame 90 truncates totalSecond to 1.
			var progressPerFrame = 1f / activeFrame;
			var progress = 0f;
			Progress.gameObject.SetActive(true);
			var color = Icon.color;
			color.a = 1;
			Icon.color = color;
			
			var totalSecond = (int)(activeFrame / 60.0f);

			while (progress < 1f)
			{
				progress += progressPerFrame;
				Progress.fillAmount = progress;

				timeText_.text = Convert.ToInt32(Math.Ceiling(totalSecond * (1 - progress))).ToString();

				await UniTask.WaitForFixedUpdate(token);
			}

			// The progress bar must be hidden before SetActive(false), which refuses to hide while
			// it is active.
			timeText_.text = string.Empty;
			Progress.gameObject.SetActive(false);
			SetActive(false);
			color.a = 0;
			Icon.color = color;
		}
	}

	#region Party

	[Serializable]
	private struct PartyActionSlots
	{
		[NaughtyAttributes.Label("非選択中のUI")]
		[NaughtyAttributes.AllowNesting]
		[SerializeField]
		private PartyActionSlotPack deselectSlotPack_;

		[NaughtyAttributes.Label("選択中のUI")]
		[NaughtyAttributes.AllowNesting]
		[SerializeField]
		private PartyActionSlotPack onSelectSlotPack_;

		[NaughtyAttributes.Label("右スティックの矢印")]
		[SerializeField]
		private StickArrow stickArrow_;
		
		private int currentSelectingIndex_;

		/// <summary>
		/// Read from the deselect pack, so both packs are expected to hold the same number of
		/// slots.
		/// </summary>
		public int Count { get => deselectSlotPack_.SlotList.Count; }

		public void SetRightStickArrow()
		{
			// The angle is read each time the arrow asks for it, negated from the current
			// selection value.
			stickArrow_.SetGetArrowAngleFunc(() =>
			{
				return -(GameMaster.Player.OnUpdatePartyActionSelect.Value.Angle);
			});
		}

		public void SetEnable(int index, bool enable)
		{
			deselectSlotPack_.SlotList[index].SetEnable(enable);
			onSelectSlotPack_.SlotList[index].SetEnable(enable);

			deselectSlotPack_.SlotList[index].Deselect();
		}

		public void SetUser(int index, string characterIcon)
		{
			onSelectSlotPack_.SlotList[index].SetUserIcon(characterIcon);
		}

		/// <summary>
		/// Only the selecting pack gets an IdentificationKey, so party cooldowns show only there.
		/// Names show in the deselect pack and stay hidden in the selecting pack until a slot is
		/// selected. A null checkUsable keeps the slot's earlier Usable.
		/// </summary>
		public void Set(int index, Sprite iconSprite, string name, int cooldown, int figureId, Func<bool> checkUsable = null)
		{
			deselectSlotPack_.SlotList[index].Set(iconSprite, name, cooldown);
			deselectSlotPack_.SlotList[index].ShowName();
			deselectSlotPack_.SlotList[index].Deselect();
			
			if (checkUsable != null)
			{
				onSelectSlotPack_.SlotList[index].Usable = checkUsable;				
			}

			onSelectSlotPack_.SlotList[index].Set(iconSprite, name, cooldown);
			onSelectSlotPack_.SlotList[index].IdentificationKey = $"CommonSkillAction:{figureId}";
			onSelectSlotPack_.SlotList[index].Deselect();
			onSelectSlotPack_.SlotList[index].HideName();
		}

		public void Select(int currentIndex, int oriIndex)
		{
			// Unhighlights the previous slot before the overload below highlights the new one.
			onSelectSlotPack_.SlotList[oriIndex].Deselect();
			onSelectSlotPack_.SlotList[oriIndex].HideName();
			
			Select(currentIndex);
		}
		
		public void Select(int currentIndex)
		{
			// Hide and Show do nothing when already in that state, so repeated selections only
			// move the highlight.
			deselectSlotPack_.Hide();
			onSelectSlotPack_.Show();
			onSelectSlotPack_.Select(currentIndex);
		}

		public void DeSelect()
		{
			onSelectSlotPack_.Hide();
			deselectSlotPack_.Show();
		}

		public void Decide()
		{
			// Fades the unselected slots out for 3 seconds without awaiting. It then marks the
			// selected slot decided and hides every name.
			onSelectSlotPack_.PlayDecide(3f).Forget();
			
			foreach (var slot in onSelectSlotPack_.SlotList) {
				if (slot.IsSelecting) {
					slot.Decide(false);
				}
				slot.HideName();
			}
		}

		public void StartCoolDown(int figureId, Command.CooldownResponse res)
		{
			onSelectSlotPack_.StartCooldown(res.ActiveFrame, $"{res.ActionKey}:{figureId}");
		}
	}

	[Serializable]
	private class PartyActionSlotPack
	{
		[NaughtyAttributes.Label("Container")]
		[NaughtyAttributes.AllowNesting]
		[SerializeField]
		public GameObject Container;

		[NaughtyAttributes.Label("Slots")]
		[NaughtyAttributes.AllowNesting]
		[SerializeField]
		public List<ActionSlotPanel> SlotList;

		/// <summary>
		/// -1 means no selection. Hide resets it, so a later Select of the same index is not
		/// skipped by the equality check.
		/// </summary>
		private int currentSelectingIndex_ = -1;
		private CancellationTokenSource decideAnimationCts_;

		public void Hide()
		{
			if (!Container.activeSelf) return;

			currentSelectingIndex_ = -1;
			TryCancelDecideAnimation();

			Container.SetActiveEx(false);
		}

		public void Show()
		{
			if (Container.activeSelf) return;

			foreach (var slot in SlotList)
			{
				slot.FadeIn().Forget();
			}

			Container.SetActiveEx(true);
		}

		public void Select(int index)
		{
			if (currentSelectingIndex_ == index) return;

			TryCancelDecideAnimation();

			currentSelectingIndex_ = index;
			SlotList[index].Select();
			SlotList[index].ShowName();
		}

		/// <summary>
		/// Fades every slot back in and cancels a pending fade or wait. It returns false when no
		/// decide animation is running. Hide, Select and the end of PlayDecide all call it.
		/// </summary>
		public bool TryCancelDecideAnimation()
		{
			if (decideAnimationCts_ == null) return false;

			foreach (var slot in SlotList)
			{
				slot.FadeIn().Forget();
			}

			decideAnimationCts_.Cancel();
			decideAnimationCts_ = null;

			return true;
		}

		public async UniTask PlayDecide(float waitTime)
		{
			// Replaces the field with a new source, which TryCancelDecideAnimation later cancels
			// and clears.
			decideAnimationCts_ = new CancellationTokenSource();

			var notSelectPanels = SlotList.Where(s => !s.IsSelecting);
			var fadeOuts = notSelectPanels.Select(t => t.FadeOut());

			// SuppressCancellationThrow yields true on cancel, which skips the wait. If the wait
			// completes, the slots are faded back in. For example, waitTime 3 waits 3000 ms.
			var fadeCanceled = await UniTask.WhenAll(fadeOuts).AttachExternalCancellation(decideAnimationCts_.Token).SuppressCancellationThrow();
			if (!fadeCanceled) {
				var isCanceled = await UniTask.Delay((int)(waitTime * 1000), cancellationToken: decideAnimationCts_.Token).SuppressCancellationThrow();
				if (!isCanceled) {
					TryCancelDecideAnimation();
				}
			}
		}

		public void StartCooldown(int activeFrame, string actionKey)
		{
			// Every slot with the matching key starts its cooldown, not only the first.
			foreach (var actionSlotPanel in SlotList) {
				if (actionSlotPanel.IdentificationKey != actionKey) continue;
				
				actionSlotPanel.StartCoolDown(activeFrame);
			}
		}
	}
	#endregion

	private void createCooldownSlot()
	{
		// The clone is placed beside the template. Its scale is reset because SetParent keeps the
		// world transform by default. The template must have children at Frame/Icon, Progress and
		// CooldownText.
		var clone = UnityEngine.Object.Instantiate(CooldownSlot);
		clone.transform.SetParent(CooldownSlot.transform.parent);
		clone.transform.RectTransform().SetLocalScale(UnityEngine.Vector3.one);

		var data = new CooldownSlotData(
			  clone.transform.Find("Frame/Icon").GetComponent<UnityEngine.UI.Image>(),
			  clone.transform.Find("Progress").GetComponent<UnityEngine.UI.Image>(),
			  clone.transform.Find("CooldownText").GetComponent<TMPro.TextMeshProUGUI>(),
			  clone
		);
		data.SetActive(false);

		cooldownSlots_.Add(data);
	}

	async UniTaskVoid doSetCooldownEvent(Command.CooldownResponse res)
	{
		// Only the first free slot is used, and the loop breaks after it whether or not an item
		// matched. If several items in G.Items match, each restarts that same slot. With no free
		// slot, nothing is shown.
		foreach (var slot in cooldownSlots_)
		{
			if (!slot.Finish) continue;

			foreach (var v in G.Items)
			{
				if (v.ActionSkillIdOnUse != res.ActionKey) continue;

				var icon = await getItemIcon(v.Icon);
				slot.Icon.sprite = icon;
				slot.SetProgress(res.ActiveFrame, this.GetCancellationTokenOnDestroy());
			}

			break;
		}
	}

	private void onSetPlayerActionCooldown(Command.CooldownResponse res)
	{
		// Keys here come from the None case of doChangePartyActionSlot. The first matching slot
		// gets the cooldown, the decide animation and a sound.
		foreach(ActionSlotPanel slot in playerActionSlotList_)
		{
			if (slot.IdentificationKey != res.ActionKey) continue;

			slot.StartCoolDown(res.ActiveFrame);
			slot.Decide(true);
			MonoSingleton<AudioSystem>.Instance.PlayGameUI("019_MaxCost");
			break;
		}
	}

	void onPartyActionIndex(int newIndex, int oldIndex)
	{
		if (newIndex == oldIndex) return;

		partyActionSlot_.Select(newIndex, oldIndex);
	}

	void onDecidePartyAction()
	{
		partyActionSlot_.Decide();
	}

	async UniTask doChangePartyActionSlot(Player.ActionShortcutMode shortcutMode)
	{
		// A MemberCount of 1 means the player alone, so the party slots are left as they were.
		if (shortcutMode == Player.ActionShortcutMode.Party && figureViewModel_.Figure.Party.MemberCount == 1)
		{
			// パーティがいないときは、パーティアクションのUIを変更する処理はしない
			return;
		}
		
		switch (shortcutMode)
		{
			case Player.ActionShortcutMode.None:
				var weaponSkillNode = figureViewModel_.Figure.CombatActionData.GetCombatAction("WeaponSkillAction");
				var weaponSkillIcon = await getItemIcon(weaponSkillNode.Context.Icon);

				playerActionSlotList_[0].Set(weaponSkillIcon, weaponSkillNode.Context.Name, weaponSkillNode.Context.CooldownSeconds);
				playerActionSlotList_[0].Usable = () => GameMaster.Player.Figure.CooldownSlot.IsEmptyWeaponSkill && GameMaster.Player.Figure.IsAlive && !GameMaster.Player.Figure.IsDying;
				playerActionSlotList_[0].IdentificationKey = weaponSkillNode.ActionKey;
				playerActionSlotList_[0].SetEnable(true);

				var commonSkillNode = figureViewModel_.Figure.CombatActionData.GetCombatAction("CommonSkillAction");
				var commonSkillIcon = await getItemIcon(commonSkillNode.Context.Icon);

				playerActionSlotList_[1].Set(commonSkillIcon, commonSkillNode.Context.Name, commonSkillNode.Context.CooldownSeconds);
				playerActionSlotList_[1].Usable = () => GameMaster.Player.Figure.CooldownSlot.IsEmptyCommonSkill && GameMaster.Player.Figure.IsAlive && !GameMaster.Player.Figure.IsDying;
				playerActionSlotList_[1].IdentificationKey = commonSkillNode.ActionKey;
				playerActionSlotList_[1].SetEnable(true);

				partyActionSlot_.DeSelect();

				break;

			case Player.ActionShortcutMode.Party:
				// Entries are taken by position, so the list must hold at least
				// partyActionSlot_.Count entries.
				var actionSlotItemDataList = getCurrentActionSlotDic(Player.ActionShortcutMode.Party);
				for (int i = 0; i < partyActionSlot_.Count; ++i)
				{
					var skill = actionSlotItemDataList.ElementAt(i).Value;
					var figureData = actionSlotItemDataList.ElementAt(i).Key;

					var icon = await getItemIcon(skill.Icon);

					// A None skill has no ActionSkill to read, so its cooldown shows as 0.
					var coolDownSecond = skill.IsNone ? 0 : skill.ActionSkill.CooldownSeconds;
					// figureData is declared inside the loop, so each slot's usability check reads
					// its own member.
					partyActionSlot_.Set(i, icon, skill.Name, coolDownSecond, figureData.Id, () => figureData.IsAlive && figureData.CooldownSlot.IsEmptyCommonSkill);
					partyActionSlot_.SetEnable(i, true);
					partyActionSlot_.SetUser(i, figureData.Template.Avatar.Icon);
				}
				partyActionSlot_.SetRightStickArrow();
				// After filling, it highlights the player's current selection so the selecting
				// pack is shown.
				partyActionSlot_.Select(GameMaster.Player.OnUpdatePartyActionSelect.Value.Index);

				break;
		}
	}

	List<KeyValuePair<IReadOnlyFigureModel, SkillTreeNode>> getCurrentActionSlotDic(Player.ActionShortcutMode shortcutMode)
	{
		var ret = new List<KeyValuePair<IReadOnlyFigureModel, SkillTreeNode>>();

		switch (shortcutMode)
		{
			// ウエポンスキルとスキルスロットのスキルを取得
			case Player.ActionShortcutMode.None:
				var weapon = figureViewModel_.Figure.GetCurrentSkillTreeNode(figureViewModel_.Figure.Inventory.Equipment.Weapon.EquipmentParam.WeaponSkill);
				ret.Add(new KeyValuePair<IReadOnlyFigureModel, SkillTreeNode>(figureViewModel_.Figure, weapon));

				var skill = figureViewModel_.Figure.GetCurrentSkillTreeNode(figureViewModel_.Figure.Inventory.SkillSlot.CurrentSkill);
				ret.Add(new KeyValuePair<IReadOnlyFigureModel, SkillTreeNode>(figureViewModel_.Figure, skill));
				break;

			case Player.ActionShortcutMode.Party:
				// Attack skills come in member order and support skills in reverse order. For
				// example, members A and B give A attack, B attack, B support, A support.
				foreach (var member in figureViewModel_.Figure.PartyMembers)
				{
					ret.Add(new KeyValuePair<IReadOnlyFigureModel, SkillTreeNode>(member, member.AttackSkill));
				}

				for (int i = figureViewModel_.Figure.PartyMembers.Count() - 1; i >= 0; --i)
				{
					var reverseBack = figureViewModel_.Figure.PartyMembers.ElementAt(i);
					ret.Add(new KeyValuePair<IReadOnlyFigureModel, SkillTreeNode>(reverseBack, reverseBack.SupportSkill));
				}

				break;
		}

		return ret;
	}

	UniTask<Sprite> getItemIcon(string icon)
	{
		// Loads are tied to this object's destroy token.
		return Singleton<Toybox>.Instance.LoadItemIcon(icon, this.GetCancellationTokenOnDestroy());
	}

	private void onPlayerInfight(bool infight)
	{
		// An in-fight value shows every slot. Hiding follows CooldownSlotData.SetActive, which
		// keeps slots whose progress bar is showing.
		foreach (var slot in cooldownSlots_)
		{
			slot.SetActive(infight);
		}
	}

	void onChangeCooldownSlotNum(int num)
	{
		// Grows by cloning and shrinks from the front. For example, 3 slots with num 1 destroys
		// the two oldest. It ends by applying the player's current in-fight visibility to whatever
		// slots remain.
		while (cooldownSlots_.Count < num)
		{
			createCooldownSlot();
		}

		while (cooldownSlots_.Count > num)
		{
			cooldownSlots_[0].Destroy();
			cooldownSlots_.RemoveAt(0);
		}

		onPlayerInfight(figureViewModel_.Figure.Infight);
	}
}
