/*
 * Shows pop-up notifications defined in G.GameNotifications when matching game events happen. At
 * game start, each entry subscribes to the death, revive or boss-targeting stream that its Timing
 * names. Each figure the player creates gets subscriptions for its active-skill use. All
 * subscriptions end with the GameObject. Each handler looks up the figure, filters the event
 * through toShowNotification, builds a DisplayInfo with asynchronously loaded icons and a
 * filled-in message, and hands it to the shared NotificationContainer. The subscriptions do not
 * await the UniTasks that the handlers return.
 */
using Command;
using Cysharp.Threading.Tasks;
using Quabetro.Middleware;
using Game;
using Master;
using NaughtyAttributes;
using Ui.UiMediator.UiSetting;
using UniRx;
using UnityEngine;

namespace Views.GameResidentUi.GameNotification
{
    public class GameNotificationView : UiMediatorMember
    {
        [SerializeField, Label("メッセージオブジェクト")]
        private NotificationContainer notificationContainer_ = default;
        
        public override UiMediatorControlTarget MediatorControlTarget { get; set; }

        void Start()
        {
            GameMaster.Instance.OnGameStart.Subscribe(_=>registerMessages())
                .AddTo(gameObject);

            // Skill notifications exist only for figures created by the player, because only those
            // figures get this subscription.
            GameMaster.GameBoard.OnCreateFigureByPlayer.Subscribe(this.registerPlayerOperationMessages)
                .AddTo(gameObject);
        }

        private void registerMessages()
        {
            // Every entry is checked, and entries whose Timing has no case here are skipped. One
            // event can raise several notifications if several entries share its Timing.
            var notifications = G.GameNotifications;

            foreach (var notification in notifications)
            {
                switch (notification.Timing)
                {
                    case GameNotificationTiming.FigureDeath:

                        GameMaster.FigureAll.OnDeath.Subscribe((res) =>
                            showOnDeath(res, notification)).AddTo(gameObject);
                        break;

                    case GameNotificationTiming.FigureRevive:

                        GameMaster.FigureAll.OnRevive.Subscribe((res) =>
                            showOnRevive(res, notification)).AddTo(gameObject);
                        break;

                    case GameNotificationTiming.TargetByBoss:

                        // Fires only when both ids are valid and the acting figure is a boss. The
                        // notification then describes the targeted figure, not the boss.
                        GameMaster.FigureAll.OnUpdateTarget
                            .Where(res => 
                                UniqueId.IsValid(res.FigureId)
                                && UniqueId.IsValid(res.TargetFigureId)
                                && GameMaster.ReadField.GetFigure(res.FigureId).IsBoss)
                            .Subscribe((res) =>
                                onTargetByBoss(res, notification)).AddTo(gameObject);
                        break;
                }
            }
        }

        private void registerPlayerOperationMessages(CreateFigureResponse res)
        {
            var figure = res.FigureViewModel;
            var notifications = G.GameNotifications;

            foreach (var notification in notifications)
            {
                switch (notification.Timing)
                {
                    case GameNotificationTiming.SkillStart:

                        // The response carries the slot type, which onUsePartyAction resolves
                        // against the figure's inventory.
                        figure.OnUseActiveSkill.Subscribe(
                            d => onUsePartyAction(d, notification)).AddTo(gameObject);
                        
                        break;
                }
            }
        }

        /// <summary>
        /// Icons and message are prepared before the wait for the action recovery frame. Destroying
        /// the view cancels both the loading and the wait.
        /// </summary>
        private async UniTask showOnDeath(DeathResponse res, Master.GameNotification notification)
        {
            var figure = GameMaster.ReadField.GetFigure(res.FigureId);
            
            if (!toShowNotification(figure, notification))
            {
                return;
            }

            // 情報取得
            var displayInfo = await getDisplayInfoByFigure(figure, notification);

            // 行動回復フレームが終わったら表示
            await UniTask.WaitUntil(()
                =>
                    figure.IsActionRecoveryFrameOver,
                PlayerLoopTiming.Update,
                cancellationToken: this.GetCancellationTokenOnDestroy());

            await notificationContainer_.Show(displayInfo);
        }

        /// <summary>
        /// Rejects the event when the figure is the player and the entry sets UndisplayOnPlayer, or
        /// when the figure's party has no player. So only members of the player's party produce
        /// notifications.
        /// </summary>
        private bool toShowNotification(IReadOnlyFigureModel figureData, Master.GameNotification notification)
        {
            if (figureData.IsPlayer && notification.UndisplayOnPlayer)
            {
                return false;
            }
            
            else if (!figureData.Party.ContainsPlayer)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The main icon is always the figure's party icon. The sub icon is loaded only when the
        /// entry names one; otherwise SubIconSprite stays null and the container hides that image.
        /// </summary>
        private async UniTask<NotificationContainer.DisplayInfo> getDisplayInfoByFigure(IReadOnlyFigureModel figureData, 
            Master.GameNotification notification)
        {
            var displayInfo = new NotificationContainer.DisplayInfo();

            var figureIconSprite =
                await Singleton<Toybox>.Instance.LoadPartyIcon(
                    figureData.Template.Avatar.Icon, 
                    this.GetCancellationTokenOnDestroy());
            displayInfo.MainIconSprite = figureIconSprite;

            if (!notification.Icon.IsNullOrEmpty())
            {
                var notificationIconSprite =
                    await Singleton<Toybox>.Instance.LoadImage(
                        notification.Icon, 
                        this.GetCancellationTokenOnDestroy());

                displayInfo.SubIconSprite = notificationIconSprite;
            }

            displayInfo.Message = fixMessageWithFigure(notification.Message, figureData);

            return displayInfo;
        }

        private string fixMessageWithFigure(string oriMsg, IReadOnlyFigureModel figureData)
        {
            // Every {FigureName} placeholder is replaced; for example, "{FigureName} fell" with
            // the name Slime becomes "Slime fell".
            return oriMsg.Replace("{FigureName}", figureData.Template.Name);
        }

        /// <summary>
        /// Follows the same flow as showOnDeath, for a revive event.
        /// </summary>
        private async UniTask showOnRevive(ReviveResponse res, Master.GameNotification notification)
        {
            var figure = GameMaster.ReadField.GetFigure(res.FigureId);
            
            if (!toShowNotification(figure, notification))
            {
                return;
            }

            // 情報取得
            var displayInfo = await getDisplayInfoByFigure(figure, notification);

            // 行動回復フレームが終わったら表示
            await UniTask.WaitUntil(()
                =>
                    figure.IsActionRecoveryFrameOver,
                PlayerLoopTiming.Update,
                cancellationToken: this.GetCancellationTokenOnDestroy());

            await notificationContainer_.Show(displayInfo);
        }

        /// <summary>
        /// Unlike death and revive, this shows without waiting for the recovery frame, and both the
        /// filter and the icon use the targeted figure.
        /// </summary>
        private async UniTask onTargetByBoss(UpdateTargetResponse res, Master.GameNotification notification)
        {
            var targetFigure = GameMaster.ReadField.GetFigure(res.TargetFigureId);

            if (!toShowNotification(targetFigure, notification))
            {
                return;
            }

            // 情報取得
            var displayInfo = await getDisplayInfoByFigure(targetFigure, notification);
            await notificationContainer_.Show(displayInfo);
        }

        private async UniTask onUsePartyAction(UseActiveSkillResponse res, Master.GameNotification notification)
        {
            var targetFigure = GameMaster.ReadField.GetFigure(res.FigureId);

            if (!toShowNotification(targetFigure, notification))
            {
                return;
            }

            // If the slot named by the response holds no item, nothing is shown.
            if (targetFigure.Inventory.SkillSlot.TryGetEquipItem(res.SlotType, out IReadOnlyItemData item))
            {
                // 情報取得
                var displayInfo = await getDisplayInfoByAction(item.Template, notification);
                await notificationContainer_.Show(displayInfo);
            }
        }

        /// <summary>
        /// Sets only a main icon, the skill item's icon, and fills {SkillName} from the item
        /// template.
        /// </summary>
        private async UniTask<NotificationContainer.DisplayInfo> getDisplayInfoByAction(ItemTemplate skillItem, Master.GameNotification notification)
        {
            var displayInfo = new NotificationContainer.DisplayInfo();

            var actionIconSprite =
                await Singleton<Toybox>.Instance.LoadItemIcon(
                    skillItem.Icon, 
                    this.GetCancellationTokenOnDestroy());
            displayInfo.MainIconSprite = actionIconSprite;

            displayInfo.Message = fixMessageWithSkill(notification.Message, skillItem);
            return displayInfo;
        }

        private string fixMessageWithSkill(string oriMsg, ItemTemplate skillItem)
        {
            return oriMsg.Replace("{SkillName}", skillItem.Name);
        }
    }
}
