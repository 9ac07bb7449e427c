/*
 * Runs one Utage scenario command at a time by testing its runtime type in a single if/else chain
 * inside Execute, so only the first matching branch acts. Commands that take time pause the owning
 * ScenarioPlayer, await frame delays, UI, camera or movement, then resume it; other commands act
 * at once or change flow with Jump. Item commands share keyItemInfosDic_: ItemLott and
 * PlayerRandomItem fill a key and publish item names as scenario parameters, while ConsumeItem and
 * GetItem later read that key and set it to null. chosenSelection_ remembers picked choices across
 * calls until ResetChosenSelection clears it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Command;
using Cysharp.Threading.Tasks;
using Game;
using UiAction;
using UnityEngine;
using Quabetro.Dungeon;
using Quabetro.Middleware;

namespace Quabetro.Scenario
{
    /// <summary>
    /// シナリオコマンドを実行する
    /// </summary>
    public class ScenarioCommandExecutor
    {
        /// <summary>
        /// Address handed to ScenarioPlayer.PlayCameraEvent for the ActorKey camera event; the
        /// value is used only as that lookup key.
        /// </summary>
        const string SCENARIO_COMMAND_CAMERA_ADDRESS = "019_ScenarioCommand";
        ScenarioPlayer scenarioPlayer_;
        /// <summary>
        /// Fetched from the player on every access through UniTask's GetCancellationTokenOnDestroy,
        /// so every frame delay and wait below is cancelled once the ScenarioPlayer object is
        /// destroyed.
        /// </summary>
        CancellationToken token_ => scenarioPlayer_.GetCancellationTokenOnDestroy();

        /// <summary>
        /// ScenarioCommandAddItemLottで抽選したItemInfos
        /// キーはキャッシュしておく
        /// </summary>
        Dictionary<string, List<ItemInfo>> keyItemInfosDic_ = new Dictionary<string, List<ItemInfo>>();

        /// <summary>
        /// 選んだ選択肢
        /// </summary>
        HashSet<string> chosenSelection_ = new HashSet<string>();

        /// <summary>
        /// The executor holds no other dependency of its own; the player passed here is the target
        /// of every Pause, Resume, Jump and SetParameter call and the source of the cancellation
        /// token.
        /// </summary>
        public ScenarioCommandExecutor(ScenarioPlayer scenarioPlayer)
        {
            scenarioPlayer_ = scenarioPlayer;
        }

        /// <summary>
        /// シナリオコマンドを実行
        /// 非同期処理なのでスコープが変わるので、キー情報などは引数で渡せないため、クラス変数におく
        /// </summary>
        /// <param name="cmd"></param>
        /// <returns></returns>
        public async UniTaskVoid Execute(Utage.AdvCommand cmd)
        {
            // Execute returns UniTaskVoid, so its caller cannot await it; the scenario is held
            // during slow work only through the Pause/Resume pairs in the branches below.
            var advCommand = cmd; 
            // カメライベント
            if (advCommand is ScenarioCommandCameraEvent cameraEvent)
            {
                // Only the ActorKey type is handled; any other type throws ScenarioException
                // instead of being skipped.
                switch (cameraEvent.Type)
                {
                    case ScenarioCommandCameraEvent.Types.ActorKey:
                        log($"{nameof(ScenarioCommandCameraEvent)} {cameraEvent.Type} {cameraEvent.ActorKey}");
                        // If no actor matches the key, nothing is played and the branch ends
                        // without an error.
                        if (Middleware.GameMaster.ActorAll.TryGetActor(cameraEvent.ActorKey, out var actor))
                        {
                            await scenarioPlayer_.PlayCameraEvent(SCENARIO_COMMAND_CAMERA_ADDRESS, actor.Transform.position, token_);
                        }
                        break;
                    default:
                        throw new ScenarioPlayer.ScenarioException($"{nameof(ScenarioCommandCameraEvent)} {cameraEvent.Type} は未対応");
                }
            }
            else if (advCommand is ScenarioCommandCameraShake cameraShake)
            {
                log($"{nameof(ScenarioCommandCameraShake)} power: {cameraShake.Power}, delay: {cameraShake.DelayFrame}f, active: {cameraShake.ActiveFrame}f, isWait: {cameraShake.IsWait}");
                // The scenario is paused for the whole delay and shake so the next command does
                // not run mid-effect.
                scenarioPlayer_.Pause();
                if (cameraShake.DelayFrame > 0)
                    await UniTask.DelayFrame(cameraShake.DelayFrame, cancellationToken: token_);
                // ActiveFrame sets how long the shake lasts; the wait below sets how long the
                // scenario stays paused.
                Middleware.GameMaster.Camera.Shake(cameraShake.ActiveFrame, cameraShake.Power);
                // With IsWait the pause lasts the full shake, e.g. ActiveFrame 30 keeps it paused
                // 30 frames; without it the scenario resumes after 1 frame while the shake goes
                // on.
                var wait = cameraShake.IsWait ? cameraShake.ActiveFrame : 1;
                await UniTask.DelayFrame(wait, cancellationToken: token_);
                scenarioPlayer_.Resume();
            }

            // ロード
            else if (advCommand is ScenarioCommandLoadMap loadMap)
            {
                log($"{nameof(ScenarioCommandLoadMap)} {loadMap.MapTemplateId}");
                // The map load is started without a pause or await, so the scenario keeps running
                // straight after the call.
                GameManager.LoadMap(loadMap.MapTemplateId);
            }

            else if (advCommand is ScenarioCommandLog scenarioCommandLog)
            {
                log($"{nameof(ScenarioCommandLog)} {scenarioCommandLog.Log}");
            }

            // SE
            else if (advCommand is ScenarioCommandSoundEffect soundEffectCommand)
            {
                log($"{nameof(ScenarioCommandSoundEffect)} {soundEffectCommand.Key}, delay: {soundEffectCommand.DelayFrame}f");
                // A DelayFrame of 0 or less plays the sound in the same frame with no await.
                if (soundEffectCommand.DelayFrame > 0)
                    await UniTask.DelayFrame(soundEffectCommand.DelayFrame, cancellationToken: token_);
                AudioSystem.Instance.PlaySe(soundEffectCommand.Key);
            }

            // ランダムジャンプ
            else if (advCommand is ScenarioCommandRandomSc rc)
            {
                // Both branches give an index into ScLabels; Unity's int Random.Range excludes its
                // upper bound, so with 3 labels the uniform draw is 0, 1 or 2.
                var label = rc.IsWeight
                    ? Randomizer.RandomChoice(rc.Weights) // 重みつき抽選
                    : UnityEngine.Random.Range(0, rc.ScLabels.Count); // 均等抽選
                log($"{nameof(ScenarioCommandRandomSc)} {rc.ScLabels[label]}, 重み付き抽選: {rc.IsWeight}");
                scenarioPlayer_.Jump(rc.ScLabels[label]);
            }

            // 選択肢
            else if (advCommand is ScenarioCommandSelectionModal selectionHandler)
            {
                log($"{nameof(ScenarioCommandSelectionModal)} {string.Join(',', selectionHandler.SelectionButtonParams)}, text: {selectionHandler.Text}");
                // Paused until a choice is made; the Jump below moves the scenario to the chosen
                // label.
                scenarioPlayer_.Pause();
                // An empty or null text skips parameter substitution and shows an empty
                // description.
                var desc = string.IsNullOrEmpty(selectionHandler.Text) ? string.Empty : replaceParam(selectionHandler.Text);
                // The params are copied to an array so each button's message can be rewritten
                // before the modal opens.
                var btns = selectionHandler.SelectionButtonParams.ToArray(); // 選んだものは非活性にする
                for (var i = 0; i < btns.Length; i++)
                {
                    var button = btns[i];
                    var msg = replaceParam(button.Message);
                    // A button is greyed out when its ReturnObject string is already in
                    // chosenSelection_, i.e. it was returned by an earlier pick; it is only
                    // recoloured and stays selectable.
                    if (chosenSelection_.Contains((string)button.ReturnObject))
                    {
                        var chosenLabelColor = new Color(0.4117647f, 0.4117647f, 0.4117647f);
                        msg = UiCommonAction.SetTextColor(msg, chosenLabelColor); // 選んだものは灰色表示に
                    }
                    button.Message = msg;
                    btns[i] = button;
                }
                // The returned label is stored as is, with its leading character, because that is
                // the form compared with ReturnObject above.
                var label = await GameManager.Ui.OpenSelectionModal<string>(desc, false, btns);
                // 保存、子アドベンチャーが終わって戻ってきたら選択肢を非活性にするため
                chosenSelection_.Add(label);
                // The range skips the first character, e.g. "@branchA" becomes "branchA" for Jump.
                var jumpLabel = label[1..]; // 先頭の@を削除
                scenarioPlayer_.Jump(jumpLabel);
            }

            // Item
            // 所持してるかどうかを判定
            else if (advCommand is ScenarioCommandNeedItem needItemComamnd)
            {
                // Checks the single ItemInfo template and count against the player's item box.
                var have = Home.Info.Player.Inventory.ItemBox.HaveEnoughItem(needItemComamnd.ItemInfo.TemplateId, needItemComamnd.ItemInfo.Count);
                log($"{nameof(ScenarioCommandNeedItem)} {needItemComamnd.ItemInfo.TemplateId}({needItemComamnd.ItemInfo.Name}), ジャンプ {needItemComamnd.JumpLabel}? {have}");
                // Jumps only when the item is lacking; when it is held, execution simply continues
                // to the next scenario line.
                if (!have)
                {
                    scenarioPlayer_.Jump(needItemComamnd.JumpLabel);
                }
            }

            // 指定したLottIDのアイテムを抽選する
            // keyで指定したキーに結果を入れる
            else if (advCommand is ScenarioCommandItemLott itemLottCommand)
            {
                var key = itemLottCommand.Key;
                // A cached list is reused only when it is non-null and Valid; ConsumeItem and
                // GetItem set it to null after use, so the next ItemLott with that key draws anew.
                if (keyItemInfosDic_.TryGetValue(key, out var itemInfos)
                    && itemInfos != null
                    && itemInfos.Valid())
                {
                    // The bare key names the first item and each key[n] names the n-th, e.g. key
                    // "reward" with two items sets reward and reward[1] to the first name and
                    // reward[2] to the second.
                    scenarioPlayer_.SetParameter(key ?? "", itemInfos[0].Name);
                    foreach (var (item, i) in itemInfos.Indexed())
                    {
                        scenarioPlayer_.SetParameter($"{key}[{i + 1}]", item.Name);
                        log($"{nameof(ScenarioCommandItemLott)} アイテム抽選済み {item.TemplateId}({item.Name}, key=\"{key}[{i + 1}]\")");
                    }
                }
                else
                {
                    // The first draw is always made; the condition below may redraw it.
                    var dropItemInfos = Middleware.GameMaster.ReadField.Map.GetDropItems(itemLottCommand.LottId);
                    // 条件に当てはまるまで0~100回リトライする
                    switch (itemLottCommand.Cond)
                    {
                        case ScenarioCommandItemLott.Condition.None:
                            break;
                        // パーティ全員が装備中のスキルじゃないかどうか
                        case ScenarioCommandItemLott.Condition.NotEquippedSkill:
                            // 抽選が強化されると無限ループになる可能性があるため、100回で条件一致を諦める
                            const int MAX_RETRY = 100;
                            // Collects the attack, support and passive skill templates of the
                            // player and of every Party member, so a draw containing any of them
                            // is retried.
                            var equippedSkills = new HashSet<int>();
                            equippedSkills.Add(Home.Info.Player.Inventory.SkillSlot.AttackSkill.TemplateId);
                            equippedSkills.Add(Home.Info.Player.Inventory.SkillSlot.SupportSkill.TemplateId);
                            equippedSkills.Add(Home.Info.Player.Inventory.SkillSlot.PassiveSkill.TemplateId);
                            foreach (var member in Home.Info.Party)
                            {
                                equippedSkills.Add(member.Inventory.SkillSlot.AttackSkill.TemplateId);
                                equippedSkills.Add(member.Inventory.SkillSlot.SupportSkill.TemplateId);
                                equippedSkills.Add(member.Inventory.SkillSlot.PassiveSkill.TemplateId);
                            }
                            var retryCount = 0;
                            // Stops as soon as a draw shares no template with equippedSkills, or
                            // after 100 redraws.
                            while (dropItemInfos.Any(item => equippedSkills.Contains(item.TemplateId)) && retryCount < MAX_RETRY)
                            {
                                dropItemInfos = Middleware.GameMaster.ReadField.Map.GetDropItems(itemLottCommand.LottId);
                                retryCount += 1;
                            }
                            // Reaching the limit requests a jump to JumpLabel, but execution
                            // continues below, so the last draw is still stored and published.
                            if (retryCount == MAX_RETRY)
                            {
                                scenarioPlayer_.Jump(itemLottCommand.JumpLabel);
                                logWarning($"{nameof(ScenarioCommandItemLott)} 抽選が {MAX_RETRY} 回失敗した, {itemLottCommand.JumpLabel} へジャンプ");
                            }
                            break;
                    }
                    // Only TemplateId and Count are copied into new ItemInfo objects, which are
                    // what ConsumeItem, GetItem and replaceParam read later.
                    var list = dropItemInfos
                        .Select(item => new ItemInfo { TemplateId = item.TemplateId, Count = item.Count })
                        .ToList();
                    // Overwrites any earlier entry for this key, including a null left by
                    // consumption.
                    keyItemInfosDic_[key] = list;
                    scenarioPlayer_.SetParameter(key ?? "", list[0].Name);
                    foreach (var (item, i) in list.Indexed())
                    {
                        scenarioPlayer_.SetParameter($"{key}[{i + 1}]", item.Name);
                        log($"{nameof(ScenarioCommandItemLott)} アイテム抽選 LottID:{itemLottCommand.LottId} → {item.TemplateId}({item.Name}, key=\"{key}[{i + 1}]\")");
                    }
                }
            }

            // アイテムを消費
            // 持ってるかどうかを判定
            else if (advCommand is ScenarioCommandConsumeItem consumeItemComamnd)
            {
                var key = consumeItemComamnd.Key;
                // A fixed command uses its single ItemInfo; with IsLott the list stored under the
                // key by ItemLott or PlayerRandomItem replaces it, and indexing throws if that key
                // was never stored.
                var itemInfos = new List<ItemInfo> { consumeItemComamnd.ItemInfo }; // 抽選か固定か
                if (consumeItemComamnd.IsLott)
                {
                    itemInfos = keyItemInfosDic_[key];
                }

                // Every item is checked before anything is taken, so consumption is all or
                // nothing, e.g. holding enough of item A but not of item B consumes neither and
                // jumps.
                var consumable = true;
                foreach (var item in itemInfos)
                {
                    consumable &= Home.Info.Player.Inventory.ItemBox.HaveEnoughItem(item.TemplateId, item.Count);
                }

                if (consumable)
                {
                    foreach (var item in itemInfos)
                    {
                        Middleware.GameMaster.Player.ConsumeItem(item.TemplateId, item.Count);
                        log($"{nameof(ScenarioCommandConsumeItem)} アイテム消費 {item.TemplateId}*{item.Count}({item.Name}, key=\"{key}\")");
                    }
                    if (consumeItemComamnd.IsLott)
                    {
                        // Nulling the entry marks the draw as used, so replaceParam skips it and
                        // the next ItemLott with this key redraws.
                        keyItemInfosDic_[key] = null;
                    }
                }
                else
                {
                    scenarioPlayer_.Jump(consumeItemComamnd.JumpLabel);
                    log($"{nameof(ScenarioCommandConsumeItem)} アイテム不足 key=\"{key}\")、{consumeItemComamnd.JumpLabel} にジャンプする");
                }
            }

            // アイテムを付与する
            // Keyが指定されていたら、ItemLottの結果を使う
            else if (advCommand is ScenarioCommandGetItem getItemCommand)
            {
                // Paused because each item may wait for a message to be closed and for an active
                // skill replacement.
                scenarioPlayer_.Pause();
                var key = getItemCommand.Key;
                var itemInfos = new List<ItemInfo> { getItemCommand.ItemInfo }; // 抽選か固定か
                if (getItemCommand.IsLott)
                {
                    // With IsLott the items come from the list stored under the key; indexing
                    // throws if that key was never stored.
                    itemInfos = keyItemInfosDic_[key];
                }
                foreach (var item in itemInfos)
                {
                    // The last argument is the negation of IsWaitInputCloseMessage, so items that
                    // get the blocking message below pass false.
                    Middleware.GameMaster.Player.AddItem(
                        item.TemplateId,
                        item.Count,
                        Command.AddItemResponse.Types.AcquisitionType.Kill,
                        !item.IsWaitInputCloseMessage);
                    log($"{nameof(ScenarioCommandGetItem)} アイテム付与 {item.TemplateId}*{item.Count}{item.Name}, key=\"{key}\"");
                    if (item.IsWaitInputCloseMessage)
                    {
                        var masterItemData = G.FindItemById(item.TemplateId);
                        // Amulet items get one text, ingredients another, and every other item the
                        // skill text.
                        var getItemMessage = masterItemData.IsAmuletItem
                            ? "加護を得ました"
                            : masterItemData.IsIngredient
                            ? "食材を入手しました"
                            : "スキルを入手しました";
                        // Awaited so the next item is granted only after the player closes this
                        // message.
                        await GameManager.Ui.AsyncGetItemMessage(item.TemplateId, getItemMessage); // 閉じるまで待つ
                        GameManager.Ui.RightMessage(item.Name, UiCommonAction.GetItemIconAddress(item.Icon), item.Count, "");
                    }
                    // Awaited for every granted item, whatever its kind.
                    await GameManager.ReplaceActiveSkill(item.TemplateId);
                }
                if (getItemCommand.IsLott)
                {
                    // As in ConsumeItem, the used draw is nulled so later lotteries with this key
                    // draw again.
                    keyItemInfosDic_[key] = null;
                }
                scenarioPlayer_.Resume();
            }

            else if (advCommand is ScenarioCommandPlayerRandomItem playerRandomItemCommand)
            {
                var key = playerRandomItemCommand.Key;
                var itemTypes = playerRandomItemCommand.ItemTypes;
                var rarityRange = playerRandomItemCommand.RarityRange;
                // Starts from items held at least once, then narrows by type and by an inclusive
                // rarity range, e.g. range (2,4) keeps rarities 2, 3 and 4.
                var haveItems = Home.Info.Player.Inventory.ItemBox.Items.Where(item => item.HaveEnough(1)).ToList();
                haveItems = haveItems.Where(
                    item => itemTypes.Contains(item.Template.ItemType)) // 種類で絞り込み
                    .ToList();
                haveItems = haveItems.Where(
                    item => (int)rarityRange.Item1 <= item.Template.Rarity && item.Template.Rarity <= (int)rarityRange.Item2) // レア度で絞り込み
                    .ToList();
                // 他のPlayerRandomItemで抽選済みのアイテムを除外
                haveItems = haveItems.Where(
                    item =>
                        {
                            // Only dictionary keys containing "PlayerRandomItem" are considered,
                            // and only the first item of each non-null list, so two such keys
                            // cannot pick the same item until one is used and nulled.
                            var keyItemInfosDicEnumerable = keyItemInfosDic_.AsEnumerable();
                            foreach (var (lottKey, itemInfos) in keyItemInfosDicEnumerable)
                            {
                                if (lottKey.Contains("PlayerRandomItem")
                                    && itemInfos != null
                                    && itemInfos[0].TemplateId == item.TemplateId) // 抽選が終わるまで重複しないようにする
                                {
                                    return false;
                                }
                            }
                            return true;
                        })
                    .ToList();
                // When no held item passes every filter, the scenario jumps to JumpLabel and
                // nothing is stored under the key.
                if (!haveItems.Valid())
                {
                    scenarioPlayer_.Jump(playerRandomItemCommand.JumpLabel);
                    log($"{nameof(ScenarioCommandPlayerRandomItem)} 所持アイテムから抽選失敗、{playerRandomItemCommand.JumpLabel} にジャンプする" +
                        $"\n種類: {string.Join(',', itemTypes)}" +
                        $"\nレアリティ: {rarityRange}");
                    return;
                }

                // One item is chosen from the filtered list, and its entry always holds Count 1.
                var keyItem = haveItems.RandomAt();
                var itemInfo = new ItemInfo {TemplateId = keyItem.TemplateId, Count = 1 };
                keyItemInfosDic_[key] = new List<ItemInfo> { itemInfo };
                // Only the bare key is set here, not the key[n] forms that ItemLott also sets.
                scenarioPlayer_.SetParameter(key, itemInfo.Name);
                log($"{nameof(ScenarioCommandPlayerRandomItem)} 所持アイテムからレアリティ {rarityRange} 抽選\n" +
                    $"{(itemInfo.Name)}({itemInfo.TemplateId})");
            }

            // 料理
            else if (advCommand is ScenarioCommandCookingModal cookingCommand)
            {
                log($"{nameof(ScenarioCommandCookingModal)}");
                // Every cooking command throws ScenarioException here, so it never continues the
                // scenario.
                throw new ScenarioPlayer.ScenarioException("料理システムが更新したため、シナリオの料理はまだ使えない。。");
            }

            // 画面をフェードインアウトする
            // CreateFigureなど、キャラクターが入れ替わる演出で使われる
            else if (advCommand is ScenarioCommandFadeInOut fadeInOutCommand)
            {
                log($"{nameof(ScenarioCommandFadeInOut)} {fadeInOutCommand.ActiveFrame}f");
                // The overlay fades in, stays for ActiveFrame frames, then fades out, with the
                // scenario paused for the whole sequence.
                scenarioPlayer_.Pause();
                await GameManager.Ui.OverlayImageFade(Command.OverlayViewFadeResponse.Types.FadeType.FadeIn);
                await UniTask.DelayFrame(fadeInOutCommand.ActiveFrame, cancellationToken: token_);
                await GameManager.Ui.OverlayImageFade(Command.OverlayViewFadeResponse.Types.FadeType.FadeOut);
                scenarioPlayer_.Resume();
            }

            // パーティ編成
            else if (advCommand is ScenarioCommandPartySettingPage partySettingCommand)
            {
                log($"{nameof(ScenarioCommandPartySettingPage)}");
                scenarioPlayer_.Pause();
                // Waits until the page is left, so the scenario goes on once the party is set.
                await GameManager.Ui.OpenPage<PartySettingPage>(wait: true);
                scenarioPlayer_.Resume();
            }

            // 行商人メニュー
            else if (advCommand is ScenarioCommandTraderMenu trader)
            {
                // The trader shop opens with the LottId from the command, and the scenario stays
                // paused until OpenTraderMenu completes.
                log($"{nameof(ScenarioCommandTraderMenu)} {trader.ShopLottId}");
                scenarioPlayer_.Pause();
                var shopPageParameter = new ShopModal.ShopPageParameter() { LottId = trader.ShopLottId };
                await MenuAction.OpenTraderMenu(shopPageParameter);
                scenarioPlayer_.Resume();
            }

            // フィギュアの作成
            else if (advCommand is ScenarioCommandCreateFigure createFigureCommand)
            {
                log($"{nameof(ScenarioCommandCreateFigure)} {createFigureCommand.FigureId} {createFigureCommand.Direction} {createFigureCommand.Distance}");
                // Creates the figure without waiting for it to appear; WalkFadein below is the
                // branch that waits.
                createFigure(createFigureCommand.FigureId, createFigureCommand.Direction, createFigureCommand.Distance, createFigureCommand.InventoryId);
            }

            // アクターから作成
            else if (advCommand is ScenarioCommandCreateActor createActorCommand)
            {
                log($"{nameof(ScenarioCommandCreateActor)} {createActorCommand.ActorKey} {createActorCommand.Direction} {createActorCommand.Distance}");
                // The figure template and actor key come from the actor info looked up by ActorKey
                // and are passed to createFigure.
                var actorInfo = Game.G.FindActorInfoByActorKey(createActorCommand.ActorKey);
                createFigure(
                    actorInfo.FigureTemplateId,
                    createActorCommand.Direction,
                    createActorCommand.Distance,
                    createActorCommand.InventoryId,
                    actorInfo.ActorKey
                );
            }

            // エモートを再生して、放浪する
            else if (advCommand is ScenarioCommandWalkFadein walkFadeinCommand)
            {
                log($"{nameof(ScenarioCommandWalkFadein)} {walkFadeinCommand.ActorKey} {walkFadeinCommand.Animation}\n" +
                    $"from: {walkFadeinCommand.CreateDirection} {walkFadeinCommand.CreateDistance}m\n" +
                    $"goto: {walkFadeinCommand.Directions} {walkFadeinCommand.FixedTime}s");
                // Paused until the figure has been created, faded in and moved.
                scenarioPlayer_.Pause();
                var actorInfo = Game.G.FindActorInfoByActorKey(walkFadeinCommand.ActorKey);
                var figureResponse = createFigure(
                    actorInfo.FigureTemplateId,
                    walkFadeinCommand.CreateDirection,
                    walkFadeinCommand.CreateDistance,
                    walkFadeinCommand.InventoryId,
                    actorInfo.ActorKey
                );
                // Waits until the board reports the requested figure as created before looking it
                // up.
                await GameManager.GameBoard.WaitCreateFigure(figureResponse.FigureId, token_);
                // If the figure is not found after creation, the animation and movement are
                // skipped and the scenario simply resumes.
                if (GameManager.GameBoard.TryGetFigure(figureResponse.FigureId, out var figure))
                {
                    figure.CharaAnime.Ex.PlayEmotion(walkFadeinCommand.Animation, 0.2f);
                    // The fade-in is started without await so it runs over FixedTime alongside the
                    // movement below.
                    figure.Avatar.MaterialPainter.FadeIn(walkFadeinCommand.FixedTime).ForgetWithErrorHandling();
                    // Moves the figure along Directions over FixedTime using the template's
                    // parameter ids; the idle animation plays only after the move finishes.
                    await ScenarioCommandManager.ScenarioMove(figure.Transform,
                        walkFadeinCommand.Directions,
                        walkFadeinCommand.Animation,
                        figure.Template.BaseParamId,
                        figure.Template.CustomParamId,
                        walkFadeinCommand.FixedTime,
                        token_);
                    figure.CharaAnime.PlayWithIdle();
                }
                scenarioPlayer_.Resume();
            }
        }

        /// <summary>
        /// 選択肢状態を解除する
        /// </summary>
        public void ResetChosenSelection()
        {
            // Clears the remembered picks so every choice shows in its normal color again.
            chosenSelection_.Clear();
        }

        /// <summary>
        /// Replaces each "&lt;param=KEY&gt;" tag with the name of an item stored under KEY; null
        /// entries are skipped and unknown tags stay as they are.
        /// </summary>
        string replaceParam(string text)
        {
            var resultText = text;
            // 置き換えるべきパラメータがあるか
            foreach (var (key, itemInfos) in keyItemInfosDic_)
            {
                if (itemInfos == null)
                {
                    continue;
                }
                var index = 0;
                // A key with a bracketed number picks that list index, e.g. key "gift[2]" replaces
                // "<param=gift[2]>" with the name at index 2; a key without one uses index 0.
                var match = Regex.Match(key, @"\[(\d+)\]");
                if (match.Success)
                {
                    index = int.Parse(match.Groups[1].Value);
                }
                resultText = resultText.Replace($"<param={key}>", itemInfos[index].Name);
            }
            return resultText;
        }

        /// <summary>
        /// 指定したIdのフィギュアを作成する
        /// </summary>
        /// <param name="figureTemplateId"></param>
        /// <param name="direction"></param>
        /// <param name="distance"></param>
        /// <param name="inventoryId"></param>
        /// <param name="actorKey"></param>
        Command.CreateFigureResponse createFigure(int figureTemplateId, Directions direction, float distance, int inventoryId, string actorKey = "")
        {
            // Builds the create request; position and rotation are added after they are computed
            // below.
            var request = new Command.CreateFigureCommand()
            {
                FigureTemplateId = figureTemplateId,
                ActorKey = actorKey,
                InventoryId = inventoryId,
            };
            // The camera's forward vector with Y set to 0 gives a horizontal heading, so Direction
            // rotates the offset relative to where the camera looks.
            var lookDirection = QuabetroUtil.ToQuabetro(GameManager.CameraHandler.PlayerCamera.GameCamera.transform.forward);
            lookDirection.Y = 0;
            // The rotated heading is scaled by distance, e.g. distance 3 with the forward
            // direction puts the target 3 units ahead of the player as seen by the camera.
            var distanceTmp = Game.Direction.GetVector3ByRotateDirection(lookDirection, direction) * distance;
            var pos = Home.Info.Player.Position + distanceTmp;
            // The target is snapped to the nearest point on the NPC navmesh graph so the figure
            // stands on walkable ground.
            pos = QuabetroUtil.ToQuabetro(NavmeshUtility.GetNearestFromNpcGraph(pos.ToUnity(), true).position);
            request.Position = pos;
            // Rotation is the vector from the figure to the player, so the new figure faces the
            // player.
            request.Rotation = Home.Info.Player.Position - pos;
            // Returns the board's response, which WalkFadein needs for the FigureId it waits on.
            return Middleware.GameMaster.GameBoard.CreateFigure(request);
        }

        /// <summary>
        /// All scenario logs are sent through Logger under the "Scenario" category.
        /// </summary>
        void log(string msg) => Logger.Log(msg, "Scenario");

        void logWarning(string msg) => Logger.LogWarning(msg, "Scenario");

        void logError(string msg) => Logger.LogError(msg, "Scenario");
    }
}
