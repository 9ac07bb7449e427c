/*
 * Builds the debug actions offered for a selected scene object. Each public method takes the
 * selected GameObject and either acts at once or returns a NodeData tree whose leaves hold
 * Callback closures that capture that object. Most callbacks resolve the figure id from the object
 * again when clicked, then route the change through GameMaster.GameDebug, GameMaster.Player,
 * GameMaster.Instance.DropItem or GameMaster.GameBoard.CreateFigure. Several callbacks open a
 * further menu level by passing a new tree to ObjectDebug.Current.CreateMenu, so a path such as
 * party slot and then figure template takes two clicks. The class holds no fields; the figure-type
 * filter keeps its checkbox state in SummonDebugSetting.Instance, which FigureTypeMenu reads every
 * time it rebuilds itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Command;
using Cysharp.Threading.Tasks;
using Quabetro.BehaviorDesigner;
using Quabetro.Middleware;
using Game;
using Master;
using RSG;
using UnityEngine;

namespace RenriRia.Debug
{
    using Debug = UnityEngine.Debug;

    /// <summary>
    /// Groups the entry points by region. Methods returning NodeData give a menu whose leaves run
    /// their change only when clicked, while void methods change the game as soon as they are
    /// invoked.
    /// </summary>
    public class ObjectDebugListener
    {
        #region HP

        /// <summary>
        /// Looks up the figure's view model by id in GameDebug.FigureViewModels and runs its
        /// "DebugAddInvincible" action with false as the second argument, where UseSkill passes
        /// true.
        /// </summary>
        public void Invincible(int figureId)
        {
            var viewModel = GameMaster.GameDebug.FigureViewModels[figureId];

            viewModel.Action("DebugAddInvincible", false);
        }

        /// <summary>
        /// Resolves the figure id from the GameObject with GetId and delegates to the id overload,
        /// so both entry points end in the same view-model action.
        /// </summary>
        public void Invincible(GameObject target)
        {
            Invincible(target.GetId());
        }

        #endregion

        #region AI

        /// <summary>
        /// The object must carry a FigureAi component, because the result of GetComponent is used
        /// without a null check. ChangeAiTree, by contrast, checks for a missing component.
        /// </summary>
        public void AiTurnOnOffToggle(GameObject target)
        {
            var ai = target.GetComponent<FigureAi>();
            ai.OnOffToggle();
        }

        public void TerminateMode(GameObject target)
        {
            Logger.LogError("未実装");
        }

        #endregion

        #region スキル

        /// <summary>
        /// Offers only action skills whose Id contains "Debug". string.Contains compares ordinally
        /// and is case-sensitive, so an id with "debug" in lower case is left out.
        /// </summary>
        public NodeData UseSkill(GameObject target)
        {
            var targetSkills = G.ActionSkills.Where(v => v.Id.Contains("Debug"));

            return NodeData.MakeTree(targetSkills.Select(v => new NodeData()
            {
                Name = v.Name,
                Target = target,
                Callback = () =>
                {

                    var id = target.GetId();

                    // Runs the skill through the figure's view model by skill Id, with true as the
                    // second argument. The id is read from the GameObject at click time rather
                    // than when the menu is built.
                    GameMaster.GameDebug.FigureViewModels[id].Action(v.Id, true);
                }
            }));
        }

        #endregion

        #region ステータス

        /// <summary>
        /// 状態変化を全て追加する
        /// </summary>
        public NodeData AddStatus(GameObject target)
        {
            // Every entry of G.Statuses becomes a leaf. GameDebug.AddStatus returns the status
            // instance, and the log line prints its Count after the add, so repeated clicks show
            // whether the status stacks.
            return NodeData.MakeTree(G.Statuses.Select(v => new NodeData()
            {
                Name = v.Name,
                Target = target,
                Callback = () =>
                {
                    var figureId = target.GetId();
                    var status = GameMaster.GameDebug.AddStatus(figureId, v.Id);
                    var figure = GameMaster.ReadField.GetFigure(figureId);

                    Debug.Log($"{figure.Template.Name} に {v.Name} 状態を追加 Count: {status.Count}");
                }
            }));
        }

        /// <summary>
        /// 状態変化のデバッグ用を全て追加する
        /// </summary>
        public NodeData AddStatusByDebug(GameObject target)
        {
            // Same leaves as AddStatus, limited to statuses whose Id contains "Debug" (ordinal,
            // case-sensitive).
            return NodeData.MakeTree(G.Statuses.Where(v => v.Id.Contains("Debug")).Select(v => new NodeData()
            {
                Name = v.Name,
                Target = target,
                Callback = () =>
                {
                    var figureId = target.GetId();
                    var status = GameMaster.GameDebug.AddStatus(figureId, v.Id);
                    var figure = GameMaster.ReadField.GetFigure(figureId);
                    Debug.Log($"{figure.Template.Name} に {v.Name} 状態を追加 Count: {status.Count}");
                }
            }));
        }

        /// <summary>
        /// 状態変化を全て削除する
        /// </summary>
        public NodeData RemoveStatus(GameObject target)
        {
            // The list reflects the statuses that are Active when the menu is built. A status that
            // turns inactive while the menu is open still shows its leaf until the menu is
            // rebuilt.
            var figureId = target.GetId();
            var figure = GameMaster.ReadField.GetFigure(figureId);
            return NodeData.MakeTree(figure.Statuses.Where(s => s.Active).Select(v => new NodeData()
            {
                Name = v.Template.Name,
                Target = target,
                Callback = () =>
                {
                    var figureId = target.GetId();
                    // Removal goes by TemplateId, not by status instance, so the call names the
                    // status kind to drop from the figure.
                    GameMaster.GameDebug.RemoveStatus(figureId, v.TemplateId);
                    var figure = GameMaster.ReadField.GetFigure(figureId);
                    Debug.Log(figure.Template.Name + " に " + v.Template.Name + " 状態を削除");
                }
            }));
        }

        #endregion

        #region アイテム

        public NodeData AddItem(GameObject target)
        {
            // One GameDebug.AddItem call per entry of G.Items, with a count of 1 each.
            var addAllItemTree = new NodeData()
            {
                Name = "全てのアイテム",
                Target = target,
                Callback = () =>
                {
                    var figureId = target.GetId();
                    var figure = GameMaster.ReadField.GetFigure(figureId);

                    foreach (var item in G.Items)
                    {
                        var itemData = GameMaster.GameDebug.AddItem(target.GetId(), item.Id, 1);
                    }

                    Debug.Log($"{figure.Template.Name} に 全てのアイテムを追加");
                }
            };

            // Adds 99 of each item flagged IsIngredient. IsIngredient is a separate flag from
            // ItemType.Food, which AddFoodItem filters on.
            var addAllIngredientTree = new NodeData()
            {
                Name = "全ての食材",
                Target = target,
                Callback = () =>
                {
                    var figureId = target.GetId();
                    var figure = GameMaster.ReadField.GetFigure(figureId);

                    foreach (var ingredient in G.Items.Where(item => item.IsIngredient))
                    {
                        var itemData =
                            GameMaster.GameDebug.AddItem(target.GetId(), ingredient.Id, 99);
                    }

                    Debug.Log($"{figure.Template.Name} に 全ての食材を追加");
                }
            };

            var addGoldTree = new NodeData()
            {
                Name = "お金100を追加する",
                Target = target,
                Callback = () =>
                {
                    var figureId = target.GetId();
                    var figure = GameMaster.ReadField.GetFigure(figureId);
                    //直接フィギュアの金額を増やせば、Changeが発動してしまうので、直接デバック用の関数で金額を増やす
                    GameMaster.GameDebug.AddItem(target.GetId(), KeyItem.GOLD_ITEM_TEMPLATE_ID, 100);
                    Debug.Log($"{figure.Template.Name} に お金100を追加する");
                }
            };

            var addGoldTree1000 = new NodeData()
            {
                Name = "お金1000を追加する",
                Target = target,
                Callback = () =>
                {
                    var figureId = target.GetId();
                    var figure = GameMaster.ReadField.GetFigure(figureId);
                    //直接フィギュアの金額を増やせば、Changeが発動してしまうので、直接デバック用の関数で金額を増やす
                    GameMaster.GameDebug.AddItem(target.GetId(), KeyItem.GOLD_ITEM_TEMPLATE_ID, 1000);
                    Debug.Log($"{figure.Template.Name} に お金1000を追加する");
                }
            };


            // The per-item leaves leave out the Food and Amulet types; those types have their own
            // lists in AddFoodItem and AddAmuletItem.
            var menus = G.Items.Where(i => i.ItemType != ItemType.Food && i.ItemType != ItemType.Amulet).Select(v =>
            new NodeData()
            {
                Name = v.Name,
                Target = target,
                Callback = () =>
                {
                    var figureId = target.GetId();
                    var itemData =
                        GameMaster.GameDebug.AddItem(target.GetId(), v.Id, 1);
                    var figure = GameMaster.ReadField.GetFigure(figureId);
                    Debug.Log($"{figure.Template.Name} に {v.Id}({v.Name}) アイテムを追加 Count: {itemData.Count}");
                }
            }
            ).ToList();

            // Each Insert(0, …) pushes the earlier entries down by one, so the final order is the
            // reverse of these calls: gold 1000, gold 100, all ingredients, all items, then the
            // single items.
            menus.Insert(0, addAllItemTree);
            menus.Insert(0, addAllIngredientTree);
            menus.Insert(0, addGoldTree);
            menus.Insert(0, addGoldTree1000);

            return NodeData.MakeTree(menus);
        }

        /// <summary>
        /// 指定したアイテムをドロップ
        /// </summary>
        public NodeData DropItem(GameObject target)
        {
            // Drops a random amount of gold on the ground at the figure's position instead of
            // adding it to an inventory.
            var dropItemTree = new NodeData()
            {
                Name = "お金ランダムドロップ",
                Target = target,
                Callback = () =>
                {
                    var figureId = target.GetId();
                    var figure = GameMaster.ReadField.GetFigure(figureId);
                    // UnityEngine.Random.Range with int arguments excludes the upper bound, so the
                    // amount is 10 to 299.
                    var goldCount = UnityEngine.Random.Range(10, 300);
                    //ドロップの配列
                    var dropItemInfos = new List<Command.DropItemResponse.Types.DropItemInfo>
                    {
                        new()
                        {
                            TemplateId = KeyItem.GOLD_ITEM_TEMPLATE_ID, // お金
                            Count = goldCount // 指定したTemplateIdのアイテムの個数
                        }
                    };

                    //ドロップ
                    GameMaster.Instance.DropItem(figure.Position, dropItemInfos, 0, "");
                }
            };
            // One leaf per item template, each dropping a single unit of that template at the
            // figure's position.
            var menus = G.Items.Select(v => new NodeData()
            {
                Name = v.Name,
                Target = target,
                Callback = () =>
                {
                    var figureId = target.GetId();
                    var figure = GameMaster.ReadField.GetFigure(figureId);

                    //ドロップの配列
                    var dropItemInfos = new List<Command.DropItemResponse.Types.DropItemInfo>
                    {
                        new()
                        {
                            TemplateId = v.Id,
                            Count = 1 // 指定したTemplateIdのアイテムの個数
                        }
                    };

                    //ドロップ
                    GameMaster.Instance.DropItem(figure.Position, dropItemInfos, 0, "");

                    Debug.Log(figure.Template.Name + " に " + v.Name + " アイテムを1つドロップ");
                }
            }).ToList();

            // Puts the random-gold entry at the top of the list, above the per-item leaves.
            menus.Insert(0, dropItemTree);
            return NodeData.MakeTree(menus);
        }

        public NodeData DropItems(GameObject target)
        {
            // Each value is both a leaf label and the stack size dropped when that leaf is
            // clicked.
            var dropperMenus = new List<int>
            {
                1,
                2,
                3,
                5,
                7,
                9,
                11,
                13,
                15,
                17
            };
            return NodeData.MakeTree(dropperMenus.Select(v => new NodeData()
            {
                Name = $"{v}", Target = target,
                Callback = () =>
                {
                    var figureId = target.GetId();
                    var figure = GameMaster.ReadField.GetFigure(figureId);

                    var dropItems = new List<ItemTemplate>();

                    // The four picks happen at click time, so every click draws fresh items. One
                    // random template comes from each of four pools: rarity-1 ingredients,
                    // rarity-3 ingredients, rarity-1 amulets and rarity-3 amulets.
                    var ingredientA = G.Items.Where(i => i.IsIngredient && i.Rarity == 1).RandomAt();
                    dropItems.Add(ingredientA);

                    var ingredientB = G.Items.Where(i => i.IsIngredient && i.Rarity == 3).RandomAt();
                    dropItems.Add(ingredientB);

                    var amuletA = G.Items.Where(i => i.ItemType == ItemType.Amulet && i.Rarity == 1).RandomAt();
                    dropItems.Add(amuletA);

                    var amuletB = G.Items.Where(i => i.ItemType == ItemType.Amulet && i.Rarity == 3).RandomAt();
                    dropItems.Add(amuletB);

                    // The final pick chooses one of the four candidates, so each pool has a
                    // one-in-four chance however many templates it holds. For example, clicking
                    // "5" drops five units of whichever candidate won.
                    var selectDrop = dropItems.RandomAt();

                    //ドロップの配列
                    var dropItemInfos = new List<Command.DropItemResponse.Types.DropItemInfo>
                    {
                        new()
                        {
                            TemplateId = selectDrop.Id,
                            Count = v // 指定したTemplateIdのアイテムの個数
                        }
                    };

                    //ドロップ
                    GameMaster.Instance.DropItem(figure.Position, dropItemInfos, 0, "");

                    Debug.Log($"{figure.LogHeader} {selectDrop.Name} * {v}");
                }
            }));
        }

        /// <summary>
        /// Unlike DropItems, the four random picks happen once when the menu is built. The four
        /// leaves therefore stay fixed while the menu is open, and each one drops 5 units of its
        /// template.
        /// </summary>
        public NodeData DropItemTest(GameObject target)
        {
            var dropItems = new List<ItemTemplate>();

            var ingredientA = G.Items.Where(i => i.IsIngredient && i.Rarity == 1).RandomAt();
            dropItems.Add(ingredientA);

            var ingredientB = G.Items.Where(i => i.IsIngredient && i.Rarity == 3).RandomAt();
            dropItems.Add(ingredientB);

            var amuletA = G.Items.Where(i => i.ItemType == ItemType.Amulet && i.Rarity == 1).RandomAt();
            dropItems.Add(amuletA);

            var amuletB = G.Items.Where(i => i.ItemType == ItemType.Amulet && i.Rarity == 3).RandomAt();
            dropItems.Add(amuletB);

            // The leaf label casts the numeric Rarity to RarityRank and adds the ItemType, so the
            // four leaves can be told apart without item names.
            return NodeData.MakeTree(dropItems.Select(item => new NodeData()
            {
                Name = $"{(RarityRank)(item.Rarity)} {item.ItemType}", Target = target,
                Callback = () =>
                {
                    var figureId = target.GetId();
                    var figure = GameMaster.ReadField.GetFigure(figureId);

                    //ドロップの配列
                    var dropItemInfos = new List<Command.DropItemResponse.Types.DropItemInfo>
                    {
                        new()
                        {
                            TemplateId = item.Id,
                            Count = 5 // 指定したTemplateIdのアイテムの個数
                        }
                    };

                    //ドロップ
                    GameMaster.Instance.DropItem(figure.Position, dropItemInfos, 0, "");

                    Debug.Log($"{figure.LogHeader} {item.Name} {(RarityRank)(item.Rarity)} {item.ItemType}");
                }
            }));
        }

        public NodeData TestEffect100(GameObject target)
        {
            // Keeps effect presets whose asset name starts with an integer before the first "_" in
            // the range 1 to 99. For example, "017_DropItem" splits to "017", parses to 17 and is
            // listed. The sort uses the prefix text, not the parsed number.
            var 範囲効果エフェクトIDリスト = G.EffectPresets
                .Where(e => int.TryParse(e.EffectAssetsName.Split("_")[0], out var _e_) && _e_ >= 1 && _e_ < 100)
                .OrderBy(e => e.EffectAssetsName.Split("_")[0]);
            return NodeData.MakeTree(範囲効果エフェクトIDリスト.Select(e => new NodeData
            {
                Name = e.EffectAssetsName ?? "", Target = target,
                Callback = () =>
                {
                    var figureId = target.GetId();
                    GameMaster.GameDebug.CreateEffect(figureId, e.Id);
                }
            }));
        }

        public NodeData TestEffect200(GameObject target)
        {
            // Same selection as TestEffect100, for parsed prefixes 100 to 199.
            var 範囲効果エフェクトIDリスト = G.EffectPresets
                .Where(e => int.TryParse(e.EffectAssetsName.Split("_")[0], out var _e_) && _e_ >= 100 && _e_ < 200)
                .OrderBy(e => e.EffectAssetsName.Split("_")[0]);
            return NodeData.MakeTree(範囲効果エフェクトIDリスト.Select(e => new NodeData
            {
                Name = e.EffectAssetsName ?? "", Target = target,
                Callback = () =>
                {
                    var figureId = target.GetId();
                    GameMaster.GameDebug.CreateEffect(figureId, e.Id);
                }
            }));
        }

        public NodeData TestEffect300(GameObject target)
        {
            // Same selection as TestEffect100, for parsed prefixes 200 to 299.
            var 範囲効果エフェクトIDリスト = G.EffectPresets
                .Where(e => int.TryParse(e.EffectAssetsName.Split("_")[0], out var _e_) && _e_ >= 200 && _e_ < 300)
                .OrderBy(e => e.EffectAssetsName.Split("_")[0]);
            return NodeData.MakeTree(範囲効果エフェクトIDリスト.Select(e => new NodeData
            {
                Name = e.EffectAssetsName ?? "", Target = target,
                Callback = () =>
                {
                    var figureId = target.GetId();
                    GameMaster.GameDebug.CreateEffect(figureId, e.Id);
                }
            }));
        }

        /// <summary>
        /// 食材アイテムを全て追加する
        /// </summary>
        public NodeData AddFoodItem(GameObject target)
        {
            // Lists only templates whose ItemType is Food and adds one unit per click, logging the
            // resulting Count.
            return NodeData.MakeTree(G.Items.Where(item => item.ItemType == ItemType.Food).Select(v => new NodeData()
            {
                Name = v.Name,
                Target = target,
                Callback = () =>
                {
                    var figureId = target.GetId();
                    var itemData =
                        GameMaster.GameDebug.AddItem(target.GetId(), v.Id, 1);
                    var figure = GameMaster.ReadField.GetFigure(figureId);

                    Debug.Log($"{figure.Template.Name} に {v.Name} アイテムを追加 Count: {itemData.Count}");
                }
            }));
        }

        public NodeData AddAmuletItem(GameObject target)
        {
            // Lists only Amulet templates and adds one unit per click, logging the resulting
            // Count.
            return NodeData.MakeTree(G.Items.Where(item => item.ItemType == ItemType.Amulet).Select(v => new NodeData()
            {
                Name = v.Name,
                Target = target,
                Callback = () =>
                {
                    var figureId = target.GetId();
                    var itemData =
                        GameMaster.GameDebug.AddItem(target.GetId(), v.Id, 1);
                    var figure = GameMaster.ReadField.GetFigure(figureId);

                    Debug.Log($"{figure.Template.Name} に {v.Name} アイテムを追加 Count: {itemData.Count}");
                }
            }));
        }

        #endregion

        #region パーティモード有効化

        public NodeData ChangeExtraEquipment(GameObject target)
        {
            // Keeps active-skill items that the target's figure template may use. The figure is
            // looked up inside the where clause, so it is fetched again for each item as the query
            // is enumerated.
            var skillItem = from i in G.Items
                where i.IsActiveSkillItem
                where i.IsAvailableFigure(GameMaster.ReadField.GetFigure(target.GetId()).TemplateId)
                select i;

            return NodeData.MakeTree(skillItem.Select(v => new NodeData()
            {
                Name = v.Name ?? "",
                Target = target,
                Callback = () =>
                {
                    var figure = GameMaster.ReadField.GetFigure(target.GetId());
                    // A fresh copy is added first so that its inventory instance Id can be passed
                    // to EquipSkillSlot. Slot index 0 is always used.
                    var itemData = GameMaster.GameDebug.AddItem(target.GetId(), v.Id, 1);
                    GameMaster.Player.EquipSkillSlot(figure.Id, itemData.Id, 0);
                    Debug.Log($"{figure.Template.Name} に {v.Name} スキル変更 [{v.ItemType}]");
                }
            }));
        }

        #endregion

        #region パッシブアイテムの付与

        /// <summary>
        /// パッシブアイテムを付与する
        /// </summary>
        public NodeData AddPassiveItem(GameObject target)
        {
            // Same flow as ChangeExtraEquipment, filtered on IsPassiveItem. The added item is also
            // equipped into skill slot 0.
            var skillItem = from i in G.Items
                where i.IsPassiveItem
                where i.IsAvailableFigure(GameMaster.ReadField.GetFigure(target.GetId()).TemplateId)
                select i;

            return NodeData.MakeTree(skillItem.Select(v => new NodeData()
            {
                Name = v.Name ?? "",
                Target = target,
                Callback = () =>
                {
                    var figure = GameMaster.ReadField.GetFigure(target.GetId());
                    var itemData = GameMaster.GameDebug.AddItem(target.GetId(), v.Id, 1);
                    GameMaster.Player.EquipSkillSlot(figure.Id, itemData.Id, 0);
                    Debug.Log($"{figure.Template.Name} に {v.Name} を付与 [{v.ItemType}]");
                }
            }));
        }

        #endregion

        #region キャラの追加や入れ替え

        /// <summary>
        /// キャラをパーティの枠に設置する
        /// </summary>
        public NodeData ChangePartyMember(GameObject target)
        {
            // "1" to "3" choose a party slot and "Add" appends. Each of the four leaves opens a
            // second menu that lists every figure template.
            var menus = new List<string>
            {
                "1", "2", "3", "Add"
            };
            return NodeData.MakeTree(menus.Select(v => new NodeData()
            {
                Name = v,
                Target = target,
                Callback = () =>
                {
                    ObjectDebug.Current.CreateMenu(NodeData.MakeTree(G.Figures.Select(template => new NodeData()
                    {
                        Name = $"{template.Id} {template.Name}", Target = target,
                        Callback = () =>
                        {
                            // フィギュアのインスタンス生成
                            var figureId = target.GetId();
                            var figure = GameMaster.ReadField.GetFigure(figureId);
                            var partyIndex = 0;
                            // "Add" leaves partyIndex at 0, which adds the created figure's Hid
                            // to the end of the party; "1" to "3" map to zero-based slots 0 to 2 and replace
                            // the created figure into that slot.
                            switch (v)
                            {
                                case "1":
                                    partyIndex = 1;
                                    break;
                                case "2":
                                    partyIndex = 2;
                                    break;
                                case "3":
                                    partyIndex = 3;
                                    break;
                            }

                            // The figure is created before the branch, so on "Add" the party gets
                            // the new figure's Hid.
                            var createdFigure = Home.Instance.CreateFigure(template.Id, false);
                            // The spawn point is the selected object's position moved by -0.5 on
                            // both X and Z.
                            var pos = target.transform.position.ToQuabetro();
                            pos.X += -0.5f;
                            pos.Z += -0.5f;
                            var command = new CreateFigureCommand()
                            {
                                FigureTemplateId = template.Id,
                                Position = pos
                            };
                            // Example: with two members already in the party, AddParty makes the
                            // count 3, so PartyIndex becomes 3. That is the same one-based
                            // numbering that the slot buttons write in the else branch.
                            if (partyIndex == 0)
                            {
                                Home.Instance.AddParty(createdFigure.Hid);
                                command.PartyIndex = Home.Info.PartyFigureHids.Count;
                            }
                            else
                            {
                                var index = partyIndex - 1;
                                // The occupant is removed from the field only when the slot
                                // already exists. Choosing "2" with a one-member party gives index
                                // 1, the check 1 > 1 fails, and nothing is removed before
                                // AddPartyAt.
                                if (Home.Info.PartyFigureHids.Count > index)
                                {
                                    // PartyにFigureHidがすでに存在している場合は削除
                                    GameMaster.GameDebug.RemoveFigure(Home.Info.Party[index].Id);
                                }

                                Home.Instance.AddPartyAt(createdFigure.Hid, index);
                                command.PartyIndex = partyIndex;
                            }

                            // フィギュアをゲーム内に設置
                            GameMaster.GameBoard.CreateFigure(command);
                        }
                    })));
                }
            }));
        }

        public NodeData ChangeEquipment(GameObject target)
        {
            // Maps each slot label to the EquipmentType that filters the second-level list of
            // equipment items.
            var menus = new List<(string, EquipmentType)>
            {
                ("右手", EquipmentType.RightHand),
                ("左手", EquipmentType.LeftHand),
                ("両手", EquipmentType.TwoHand),
                ("頭", EquipmentType.Helm),
                ("腕", EquipmentType.Gauntlet),
                ("体", EquipmentType.ChestArmor),
                ("脚", EquipmentType.LegArmor)
            };
            return NodeData.MakeTree(menus.Select(v =>
            new NodeData()
            {
                Name = v.Item1,
                Target = target,
                Callback = () =>
                {
                    // The && short-circuits, so EquipmentParam is only read for items flagged
                    // IsEquipmentItem.
                    ObjectDebug.Current.CreateMenu(NodeData.MakeTree(
                        G.Items.Where(itemData =>
                            itemData.IsEquipmentItem && itemData.EquipmentParam.EquipmentType == v.Item2)
                        .Select(itemData => new NodeData()
                        {
                            Name = itemData.Name,
                            Target = target,
                            Callback = () =>
                            {
                                // The item must be added before the ItemBox lookup on the next
                                // line, because ChangeEquipment takes the inventory instance Id,
                                // not the template Id.
                                GameMaster.Player.AddItem(itemData.Id, 1, Command.AddItemResponse.Types.AcquisitionType.Kill, true);
                                var itemDataX = Home.Info.Player.Inventory.ItemBox.GetItem(itemData.Id, true);
                                GameMaster.Player.ChangeEquipment(itemDataX.Id);
                            }
                        })));
                }
            }));
        }

        public void DropAmulet(GameObject target)
        {
            // Uses the current stage's group lottery id. When the id is 0 or below, nothing is
            // dropped.
            var lottId = GameMaster.ReadField.Map.CurrentStage.GroupDropItemLottId;
            if (lottId > 0)
            {
                // Drops at the object's transform position, converted with ToQuabetro, rather than
                // at a figure position, so this works for any selected object.
                GameMaster.Instance.DropItem(target.transform.position.ToQuabetro(),
                    GameMaster.ReadField.Map.GetDropItems(lottId, 0, SkillElement.All),
                    lottId, "");
            }
        }

        public void DeathDropItem(GameObject target)
        {
            // Replays the figure's death drop from its own lottery id. Nothing happens when the id
            // is 0 or below.
            var figureId = target.GetId();
            var figure = GameMaster.ReadField.GetFigure(figureId);
            var lottId = figure.DropItemLottId;
            if (lottId > 0)
            {
                var dropItems = GameMaster.ReadField.Map.GetDropItems(lottId, 0, SkillElement.All);
                if (figure.IsElite)
                {
                    // Elite figures get the "006_DropItem" effect, and elites whose BaseParamId is
                    // "Golem" or "Dullahan" get "017_DropItem" instead.
                    var effect = "006_DropItem";
                    if (figure.Template.BaseParamId == "Golem" || figure.Template.BaseParamId == "Dullahan")
                    {
                        effect = "017_DropItem";
                    }

                    // Splits the lottery result by template: amulets, ingredients, and everything
                    // else (named golds), taken with Except against the first two lists.
                    var amulets = dropItems
                        .Where(i => G.FindItemById(i.TemplateId, true).ItemType == ItemType.Amulet).ToList();
                    var ingredients = dropItems
                        .Where(i => G.FindItemById(i.TemplateId, true).IsIngredient)
                        .ToList();
                    var golds = dropItems.Except(amulets).Except(ingredients).ToList();
                    // For elites, amulets drop with the lottery id, ingredients go straight into
                    // the player's inventory as Kill acquisitions, and the remainder drops with
                    // lottery id 0.
                    GameMaster.Instance.DropItem(figure.Position, amulets, lottId, effect);
                    foreach (var ingredient in ingredients)
                    {
                        GameMaster.Player.AddItem(ingredient.TemplateId, ingredient.Count,
                            Command.AddItemResponse.Types.AcquisitionType.Kill, true);
                    }

                    GameMaster.Instance.DropItem(figure.Position, golds, 0, effect);
                }
                else
                {
                    // A figure that is not elite drops nothing on the ground: every lottery entry
                    // is added directly to the player's inventory.
                    foreach (var item in dropItems)
                    {
                        GameMaster.Player.AddItem(item.TemplateId, item.Count,
                            Command.AddItemResponse.Types.AcquisitionType.Kill, true);
                    }
                }
            }
        }

        /// <summary>
        /// ターゲットを操作対象フィギュアに変更
        /// </summary>
        public NodeData Retarget(GameObject target)
        {
            var viewModel = GameMaster.ReadField.GetFigure(target.GetId());
            // Lists alive figures other than the target. OrderBy on a bool puts false first, so
            // characters (where !IsCharacter is false) come before the other figures.
            var menus = GameMaster.ReadField.Figures
                .Where(v => v.IsAlive && !(v.Id == target.GetId()))
                .OrderBy(v => !v.IsCharacter);
            return NodeData.MakeTree(menus.Select(v => new NodeData()
            {
                Name = v.Template.Name,
                Target = target,
                Callback = () =>
                {
                    var figureAi = target.GetComponent<FigureAi>();
                    // Forces the target's FigureAi onto the chosen figure id. The object must have
                    // a FigureAi component.
                    figureAi.ForceTarget(v.Id);
                }
            }));
        }

        public void SwitchLogEnabled(GameObject target)
        {
            // Flips the view model's log flag, then prints the new LogEnabled value read back from
            // the figure.
            var viewModel = GameMaster.GameDebug.FigureViewModels[target.GetId()];
            viewModel.SwitchLogEnabled();
            Debug.Log($"{viewModel.Figure.LogHeader} LogEnabled: {viewModel.Figure.LogEnabled}");
        }

        public void Delete(GameObject target)
        {
            // Removes the figure by id through GameDebug, the same call ChangePartyMember uses to
            // clear an occupied slot.
            GameMaster.GameDebug.RemoveFigure(target.GetId());
        }

        /// <summary>
        /// AIツリーを変更
        /// </summary>
        public NodeData ChangeAiTree(GameObject target)
        {
            var figureAi = target.GetComponent<FigureAi>();
            // Objects without FigureAi get a single "未対応" leaf with a null Callback instead of an
            // empty menu.
            if (figureAi == null)
            {
                return NodeData.MakeTree(new List<NodeData>
                {
                    new()
                    {
                        Name = "未対応",
                        Target = target,
                        Callback = null
                    }
                });
            }

            // Each leaf switches the same captured FigureAi to one of three trees: default, debug,
            // or skill-set debug.
            return NodeData.MakeTree(new List<NodeData>
            {
                new()
                {
                    Name = "デフォルトツリー",
                    Target = target,
                    Callback = () => figureAi.ResetToDefaultTree()
                },
                new()
                {
                    Name = "デバッグツリー",
                    Target = target,
                    Callback = () => figureAi.ChangeToDebugTree()
                },
                new()
                {
                    Name = "スキルセードツリー",
                    Target = target,
                    Callback = () =>
                    {
                        figureAi.ChangeToSkillSetDebugTree();
                    }
                },
            });
        }

        public NodeData ChangeAiMode(GameObject target)
        {
            // The mode names come from the Actions of the ActionSelector task whose Value.Name is
            // "Mode". The object must carry a BehaviorTree component, because only the selector is
            // null-checked.
            var tree = target.GetComponent<BehaviorTree>();
            var selector = tree.FindTasks<ActionSelector>()
                .FirstOrDefaultFast(v => v.Value.Name.Equals("Mode"));
            if (selector == null)
            {
                return NodeData.MakeTree(new List<NodeData>
                {
                    new()
                    {
                        Name = "未対応",
                        Target = target,
                        Callback = null
                    }
                });
            }


            return NodeData.MakeTree(selector.Actions.Select(mode => new NodeData()
            {
                Name = mode,
                Target = target,
                Callback = () =>
                {
                    // Clicking a mode builds a second-level node whose children are filled in
                    // below and shown through CreateMenu at the end.
                    var nodeData = new NodeData()
                    {
                        Name = mode,
                        Target = target,
                        Children = new List<NodeData>()
                    };
                    // Picks the CurrentAction and CurrentThinking selectors whose FriendlyName
                    // contains the mode name. With a null mode the test becomes Contains(""),
                    // which is true for any name.
                    var currentAction = tree.FindTasks<ActionSelector>()
                        .FirstOrDefaultFast(v => v.Value.Name.Equals("CurrentAction") && v.FriendlyName.Contains(mode ?? ""));
                    var currentThink = tree.FindTasks<ActionSelector>()
                        .FirstOrDefaultFast(
                            v => v.Value.Name.Equals("CurrentThinking") && v.FriendlyName.Contains(mode ?? ""));
                    // ビヘイビアセレクターを取得できなかった場合はビヘイビアツリー参照タスクから取得
                    if (currentAction == null &&
                        tree.FindTasks<BehaviorTreeReference>().Valid())
                    {
                        // The fallback runs only when no CurrentAction selector was found in the
                        // tree itself and BehaviorTreeReference tasks exist. It takes the first
                        // external behavior of the reference whose friendly name equals the mode,
                        // ignoring case, and reads both selectors from it.
                        var behaviorTreeReference = tree.FindTasks<BehaviorTreeReference>()
                            .FirstOrDefaultFast(v => v.FriendlyName.ToLower().Equals(mode.ToLower()))
                            .externalBehaviors.FirstOrDefault();
                        currentAction =
                            behaviorTreeReference.FindTasks<ActionSelector>().FirstOrDefaultFast(v =>
                                v.Value.Name.Equals("CurrentAction"));
                        currentThink =
                            behaviorTreeReference.FindTasks<ActionSelector>()
                                .FirstOrDefaultFast(v => v.Value.Name.Equals("CurrentThinking"));
                    }

                    // The "開始" leaf turns the tree on and starts the behavior before writing the
                    // Mode variable and sending the Mode event.
                    nodeData.Children.Add(new NodeData()
                    {
                        Name = "開始",
                        Target = target,
                        Callback = () =>
                        {
                            tree.enabled = true;
                            tree.EnableBehavior();
                            tree.GetVariable("Mode").SetValue(mode);
                            tree.SendEvent("Mode");
                        }
                    });
                    if (currentAction != null)
                    {
                        foreach (var action in currentAction.Actions)
                        {
                            nodeData.Children.Add(new NodeData()
                            {
                                Name = action + "（身体）",
                                Target = target,
                                Callback = () =>
                                {
                                    tree.enabled = true;
                                    tree.EnableBehavior();
                                    // A WaitUntil whose condition is already true, wrapped as a
                                    // promise, delays the variable writes until the promise
                                    // resolves, which is after EnableBehavior has returned.
                                    new UnityEngine.WaitUntil(() => true).AsPromise().Done(() =>
                                    {
                                        // Aiを予測可能な状態にする
                                        tree.GetVariable("CurrentThinking").SetValue("Debug");
                                        tree.SendEvent("CurrentThinking");
                                        // CurrentThinking is set to "Debug" and its event sent
                                        // before the chosen action, so the action always arrives
                                        // with thinking already pinned.
                                        tree.GetVariable("CurrentAction").SetValue(action);
                                        tree.SendEvent("CurrentAction");

                                    });
                                }
                            });
                        }
                    }

                    if (currentThink != null)
                    {
                        foreach (var think in currentThink.Actions)
                        {
                            nodeData.Children.Add(new NodeData()
                            {
                                Name = think + "（思考）",
                                Target = target,
                                Callback = () =>
                                {
                                    tree.enabled = true;
                                    tree.EnableBehavior();
                                    new UnityEngine.WaitUntil(() => true).AsPromise().Done(() =>
                                    {
                                        // Thinking leaves only set CurrentThinking and leave
                                        // CurrentAction as it is.
                                        tree.GetVariable("CurrentThinking").SetValue(think);
                                        tree.SendEvent("CurrentThinking");
                                    });
                                }
                            });
                        }
                    }

                    // Opens the mode's submenu, with "開始" first, then the body actions, then the
                    // thinking entries.
                    ObjectDebug.Current.CreateMenu(nodeData);
                }
            }));
        }

        public NodeData Teleport(GameObject target)
        {
            // Scans the scene's active GameObjects for names containing "TeleportPoint:". The
            // label strips "TeleportPoint: " with its trailing space, and the leaves are sorted by
            // that label.
            var menus = GameObject.FindObjectsOfType<GameObject>()
                .Where(v => v.name.Contains("TeleportPoint:"));
            return NodeData.MakeTree(menus.Select(v => new NodeData()
            {
                Name = v.name.Replace("TeleportPoint: ", string.Empty),
                Target = target,
                Callback = () =>
                {
                    // The camera is moved after the transform, using the target's new position.
                    target.transform.position = v.transform.position;
                    // カメラを移動させる
                    GameMaster.Camera.SetPosition(target.transform.position.ToQuabetro());
                }
            }).OrderBy(v => v.Name));
        }

        /// <summary>
        /// 感情フキダシ表示
        /// </summary>
        public NodeData ShowEmoticon(GameObject target)
        {
            return NodeData.MakeTree(G.Emoticons.Select(v => new NodeData()
            {
                Name = v.Name,
                Target = target,
                Callback = () =>
                {
                    var figureId = target.GetId();
                    // Shows the chosen emoticon over the figure whose id is read from the object
                    // at click time.
                    GameManager.Ui.Emoticon(v.Id, figureId);
                }
            }));
        }

        /// <summary>
        /// フィギュア資料
        /// </summary>
        public NodeData TimeUpMessage(GameObject target)
        {
            var menus = new List<NodeData>
            {
                new()
                {
                    Name = "フィギュア資料",
                    Target = target,
                    Callback = () =>
                    {
                        var fig = GameMaster.ReadField.GetFigure(target.GetId());
                        // An empty or null avatar icon gives an empty path. Otherwise the path is
                        // "PartyIcons/" followed by the icon name.
                        var path = fig.Template.Avatar.Icon.IsNullOrEmpty() ? string.Empty : "PartyIcons/" + fig.Template.Avatar.Icon;
                        // Forget starts the UniTask modal without awaiting it, so the callback
                        // returns at once.
                        GameManager.Ui.TimeUpMessageModal(fig.Template.Name, path).Forget();
                    }
                }
            };
            return NodeData.MakeTree(menus);
        }

        #endregion

        #region パーティプラン進行タスク


        /// <summary>
        /// パーティプランの進行タスクを完了させる
        /// </summary>
        public void CompletePartyPlan(GameObject target)
        {
            // Collects the PlanTaskId of every required task in the current party plan and
            // completes them all in one CompleteByPlanTasks call.
            var planTaskIds = GameMaster.Player.Party.RequiredPartyPlanTasks
                .Select(d => d.PlanTaskId)
                .ToList();
            GameMaster.Player.CompleteByPlanTasks(planTaskIds);
        }

        #endregion

        #region デバック情報

        /// <summary>
        /// デバッグUI
        /// </summary>
        public NodeData DebugInfoDisplay(GameObject target)
        {
            // One leaf per MenuNames entry. The Value is the label and the Key is the display
            // state passed to ChangeDisplayState.
            var menus = FigureDebugInfo.MenuNames.Select(v => new NodeData()
            {
                Name = v.Value, Target = target,
                Callback = () =>
                {
                    // GetComponentInChildren also checks the object itself before its children.
                    var figureDebugInfo = target.transform.GetComponentInChildren<FigureDebugInfo>();
                    figureDebugInfo.ChangeDisplayState(v.Key);
                }
            }).ToList();

            return NodeData.MakeTree(menus);
        }

        #endregion

        #region 基礎能力値

        /// <summary>
        /// ステータス調整
        /// </summary>
        public NodeData StatsSetting(GameObject target)
        {
            // Index 0 resets the stats. Indexes 1 to 7 pick which argument position of ChangeStats
            // carries the change.
            var types = new List<string>
            {
                "リセット", "体力", "持久力", "筋力", "器用", "敏捷", "知能", "判断力"
            };

            // The figure id is read once, when the menu is built, and reused by every callback
            // below.
            var figureId = target.GetFigureId();
            return NodeData.MakeTree(types.Indexed().Select(v => new NodeData()
            {
                Name = v.value,
                Target = target,
                Callback = () =>
                {
                    if (v.index == 0)
                    {
                        GameMaster.GameDebug.ResetStats(figureId);
                    }
                    else
                    {
                        // Each stat leaf opens a submenu of these deltas. For example, "筋力" (index
                        // 3) followed by "-10" calls ChangeStats(figureId, 0, 0, -10, 0, 0, 0, 0).
                        int[] values = { 1, 5, 10, 100, -1, -5, -10, -100 };
                        void SetValue(int value)
                        {
                            switch (v.index)
                            {
                                case 1:
                                    GameMaster.GameDebug.ChangeStats(figureId, value, 0, 0, 0, 0, 0, 0);
                                    break;
                                case 2:
                                    GameMaster.GameDebug.ChangeStats(figureId, 0, value, 0, 0, 0, 0, 0);
                                    break;
                                case 3:
                                    GameMaster.GameDebug.ChangeStats(figureId, 0, 0, value, 0, 0, 0, 0);
                                    break;
                                case 4:
                                    GameMaster.GameDebug.ChangeStats(figureId, 0, 0, 0, value, 0, 0, 0);
                                    break;
                                case 5:
                                    GameMaster.GameDebug.ChangeStats(figureId, 0, 0, 0, 0, value, 0, 0);
                                    break;
                                case 6:
                                    GameMaster.GameDebug.ChangeStats(figureId, 0, 0, 0, 0, 0, value, 0);
                                    break;
                                case 7:
                                    GameMaster.GameDebug.ChangeStats(figureId, 0, 0, 0, 0, 0, 0, value);
                                    break;
                            }
                        }

                        ObjectDebug.Current.CreateMenu(NodeData.MakeTree(values.Select(value => new NodeData()
                        {
                            Name = $"{value}", Target = target, Callback = () => SetValue(value)
                        })));
                    }
                }
            }));
        }

        /// <summary>
        /// ステータス調整
        /// </summary>
        public NodeData SetStatsBySkill(GameObject target)
        {
            var figureId = target.GetFigureId();
            var figure = GameMaster.ReadField.GetFigure(figureId);
            // Maps each skill-tree entry to the template of the inventory item it points to by
            // ItemId, so the labels show template Id and Name.
            var skill =
                figure.GetSkillTree().Select(v =>
                    figure.Inventory.ItemBox.GetItemById(v.ItemId).Template);
            return NodeData.MakeTree(skill.Select(v => new NodeData()
            {
                Name = $"{v.Id} {v.Name}",
                Target = target,
                Callback = () =>
                {
                    // Node levels are converted to zero-based before the call. A node at Level 1
                    // passes 0 to SetStatsBySkillTreeNode.
                    ObjectDebug.Current.CreateMenu(NodeData.MakeTree(v.Nodes.Select(node =>
                        new NodeData { Name = node.Name, Target = target, Callback = () => GameMaster.GameDebug.SetStatsBySkillTreeNode(target.GetFigureId(), v.Id, node.Level - 1) })));
                }
            }));
        }

        #endregion

        #region リアクション

        public NodeData Reaction(GameObject target)
        {
            target.TryGetFigureByFigureTag(out var figure);
            // Keeps reactions whose Id matches the template's BaseParamId or CustomParamId, and
            // keeps one per ReactionKey. When both define the same key, the one that comes first
            // in G.FigureReactions wins.
            var reactions =
                from reaction in G.FigureReactions
                where reaction.Id == figure.Data.Template.BaseParamId || reaction.Id == figure.Data.Template.CustomParamId
                group reaction by reaction.ReactionKey into g
                select g.First();
            return NodeData.MakeTree(reactions.Select(e => new NodeData()
            {
                Name = e.ReactionKey ?? "",
                Target = target,
                Callback = () =>
                {
                    var figureId = target.GetId();
                    // Plays the reaction by key through the figure's view model.
                    GameMaster.GameDebug.FigureViewModels[figureId].DebugReaction(e.ReactionKey);
                }
            }));
        }

        #endregion

        #region 被ダメ方向

        public NodeData HitBack(GameObject target)
        {
            var pos = target.transform.position;
            // Each attack origin lies 10 units from the object on X, Z or both: front is -X, back
            // is +X, right is +Z and left is -Z. The SortedDictionary lists the leaves in key
            // order rather than in the order written here.
            var hittypes = new SortedDictionary<string, QuabetroVector3>
            {
                { "前からの攻撃", new QuabetroVector3(pos.x - 10, pos.y, pos.z) },
                { "右前からの攻撃", new QuabetroVector3(pos.x - 10, pos.y, pos.z + 10) },
                { "左前からの攻撃", new QuabetroVector3(pos.x - 10, pos.y, pos.z - 10) },
                { "右からの攻撃", new QuabetroVector3(pos.x, pos.y, pos.z + 10) },
                { "左からの攻撃", new QuabetroVector3(pos.x, pos.y, pos.z - 10) },
                { "後ろからの攻撃", new QuabetroVector3(pos.x + 10, pos.y, pos.z) },
                { "右後ろの攻撃", new QuabetroVector3(pos.x + 10, pos.y, pos.z + 10) },
                { "左後ろの攻撃", new QuabetroVector3(pos.x + 10, pos.y, pos.z - 10) }
            };

            var hittype = hittypes.Select(v => new NodeData()
            {
                Name = v.Key,
                Target = target,
                Callback = () =>
                {
                    var id = target.GetFigureId();
                    // Sends the figure id and the chosen origin point to GameDebug.Hitback.
                    GameMaster.GameDebug.Hitback(id, v.Value);
                }
            }).ToList();

            return NodeData.MakeTree(hittype);
        }

        #endregion

        #region サーチセンサーの描画

        public NodeData DrawSearchSensor(GameObject target)
        {
            // Transform.Find with a plain name searches only the direct children. A missing child
            // or sensor yields a bare NodeData with no children.
            var searchArea = target.transform.Find("SearchArea");
            if (searchArea == null || !searchArea.TryGetComponent<FigureSearchSensor>(out var searchSensor))
            {
                return new NodeData();
            }

            // Show and hide map to the two draw methods of the same captured sensor.
            var type = new Dictionary<string, System.Action>
            {
                { "表示", () => searchSensor.DrawDebugSearchInfo() },
                { "非表示", () => searchSensor.NotDrawDrawDebugSearchInfo() },
            };

            var figureDrawType = type.Select(v => new NodeData()
            {
                Name = v.Key, Target = target, Callback = v.Value
            });

            return NodeData.MakeTree(figureDrawType);
        }

        public NodeData FigureTypeMenuParent(GameObject target)
        {
            // Wraps the filter list directly as Children instead of going through MakeTree, under
            // a fixed title.
            return new NodeData()
            {
                Name = $"フィギュア生成(絞り込み検索)",
                Target = target,
                Children = FigureTypeMenu(target)
            };
        }

        /// <summary>
        /// フィギュアのタイプで絞り込み表示させる
        /// </summary>
        List<NodeData> FigureTypeMenu(GameObject target)
        {
            // The clear entry resets the filter, then redraws the filter menu and the matching
            // figure list, the same way a type toggle does.
            var nodeDatas = new List<NodeData>();
            nodeDatas.Add(new NodeData()
            {
                Name = "検索設定をクリア",
                Target = target,
                Callback = () =>
                {
                    SummonDebugSetting.Instance.ClearSearchSetting();

                    // 現在の表示を消す
                    ObjectDebug.Current.DeleteTree(0);

                    // 絞り込みメニュー→取得したのフィギュアメニューを表示
                    ObjectDebug.Current.CreateMenu(new NodeData { Target = target, Children = FigureTypeMenu(target) });

                    //フィギュアメニュー
                    FigureTypeDisplay();
                }
            });

            // 作成できるフィギュアタイプで表示群
            var figureTypes = Enum.GetValues(typeof(FigureType)).Cast<FigureType>().ToList();
            // Lists a type when at least one template has all of that type's bits set in
            // DefaultFigureType. A zero-valued FigureType member, if there is one, passes this
            // test for every template.
            var availableFigureTypes = figureTypes.Where(figureType =>
                G.Figures.Any(f => (f.DefaultFigureType & figureType) == figureType));
            nodeDatas.AddRange(availableFigureTypes.Select(figureType =>
                new NodeData()
                {
                    Name = SummonDebugSetting.Instance.CheckBox.TryGetValue(figureType, out var check) && check
                        ? "v " + figureType.ToString()
                        : figureType.ToString(), // 選択されていればチェックをつける
                    Target = target, Callback = () =>
                    {
                        // Updates the stored checkbox for this type. DeleteTree(0) then runs
                        // before the filter menu is created again, so the labels reflect the new
                        // state.
                        SummonDebugSetting.Instance.Check(figureType);

                        // 現在の表示を消す
                        ObjectDebug.Current.DeleteTree(0);

                        // 絞り込みメニュー→取得したのフィギュアメニューを表示
                        ObjectDebug.Current.CreateMenu(new NodeData { Target = target, Children = FigureTypeMenu(target) });

                        //フィギュアメニュー
                        FigureTypeDisplay();
                    }
                }));

            void FigureTypeDisplay()
            {
                // A template is listed when any checked type has all its bits set in
                // DefaultFigureType. With nothing checked the list is empty.
                var checkTypes = SummonDebugSetting.Instance.CheckBox
                    .Where(c => c.Value)
                    .Select(c => c.Key);
                var figureMenu = G.Figures
                    .Where(f => checkTypes.Any(checkType => (f.DefaultFigureType & checkType) == checkType));
                // Distinct uses the templates' default equality.
                figureMenu = figureMenu.Distinct();

                var menus = figureMenu.Select(f => new NodeData()
                {
                    Name = f.Name, Target = target,
                    Callback = () =>
                    {
                        var command = new CreateFigureCommand()
                        {
                            FigureTemplateId = f.Id
                        };
                        // The spawn point is one unit above the selected object, and the rotation
                        // is copied from its local Euler angles.
                        QuabetroUtil.Convert(command.Position, target.transform.position + Vector3.up);
                        // Rotation is converted from localEulerAngles, so it is relative to the
                        // object's parent.
                        QuabetroUtil.Convert(command.Rotation, target.transform.localEulerAngles);
                        // 変身キャラが選択されていたら、変身後のキャラを生成する
                        if (GameManager.PlayerFigureTemplateId > 0)
                        {
                            // Whenever GameManager.PlayerFigureTemplateId is positive, it replaces
                            // the chosen template, so every leaf spawns that same template.
                            command.FigureTemplateId = GameManager.PlayerFigureTemplateId;
                        }
                        GameMaster.GameBoard.CreateFigure(command);
                    }
                }).ToList();

                // The figure list is opened as a further menu, separate from the filter menu.
                var parent = new NodeData
                {
                    Target = target,
                    Children = menus
                };

                ObjectDebug.Current.CreateMenu(parent);
            }

            return nodeDatas;
        }

        /// <summary>
        /// Lists every template, unfiltered, labeled as id and name separated by two spaces. The
        /// spawn logic matches the filtered list.
        /// </summary>
        public NodeData CreateFigure(GameObject target)
        {
            //フィギュアメニュー
            return NodeData.MakeTree(G.Figures.Select(f => new NodeData()
            {
                Name = $"{f.Id}" + "  " + f.Name, Target = target,
                Callback = () =>
                {
                    var command = new CreateFigureCommand()
                    {
                        FigureTemplateId = f.Id
                    };
                    // The spawn point is one unit above the selected object, and the rotation is
                    // copied from its local Euler angles.
                    QuabetroUtil.Convert(command.Position, target.transform.position + Vector3.up);
                    QuabetroUtil.Convert(command.Rotation, target.transform.localEulerAngles);
                    // 変身キャラが選択されていたら、変身後のキャラを生成する
                    if (GameManager.PlayerFigureTemplateId > 0)
                    {
                        command.FigureTemplateId = GameManager.PlayerFigureTemplateId;
                    }
                    GameMaster.GameBoard.CreateFigure(command);
                }
            }));
        }

        public NodeData OpenSoundFolder(GameObject target)
        {
            // Directory calls resolve this relative path against the process's current directory.
            // Subfolders come first, then files whose path contains ".wav" and not ".meta".
            var soundDirectories = Directory.GetDirectories("Assets/Toybox/Audio/").ToList();
            var soundWavFiles = Directory.GetFiles("Assets/Toybox/Audio/").Where(w => w.Contains(".wav") && !w.Contains(".meta")).ToArray();
            soundDirectories.AddRange(soundWavFiles);

            if (soundDirectories == null || soundDirectories.Count() == 0)
            {
                return NodeData.MakeTree(new List<NodeData>
                {
                    new()
                    {
                        Name = "未対応",
                        Target = target,
                        Callback = null
                    }
                });
            }
            
            const int currentTree = 0;
            //フィギュアメニュー
            return NodeData.MakeTree(soundDirectories.Select(f => new NodeData()
            {
                Name = f.Split("/").Last(),
                Target = target,
                Callback = () =>
                {
                    OpenSoundDirectory(target, f, currentTree + 1);
                }
            }));
        }

        /// <summary>
        /// Walks one folder per click. A ".wav" path plays at once, and any other path opens a new
        /// menu listing that folder's subfolders and .wav files.
        /// </summary>
        void OpenSoundDirectory(GameObject target, string currentPath, int currentTree)
        {
            if (currentPath.Contains(".wav"))
            {
                // The sound effect name is the file name up to its first dot. For example,
                // "Assets/Toybox/Audio/Hit.wav" plays "Hit".
                AudioSystem.Instance.PlaySe(currentPath.Split("/").Last().Split(".").FirstOrDefault(), target);
                return;
            }

            var nodeDatas = new List<NodeData>();

            // The listing uses the same rules as the top level: subfolders first, then .wav files
            // without .meta.
            var path = Directory.GetDirectories(currentPath+ "/").ToList();
            var wavFiles = Directory.GetFiles(currentPath + "/").Where(w => w.Contains(".wav") && !w.Contains(".meta")).ToArray();
            path.AddRange(wavFiles);
            
            nodeDatas.AddRange(path.Select(v => new NodeData()
            {
                Name = v.Split("/").Last(),
                Target = target,
                Callback = () =>
                {
                    // Leaf callbacks play .wav files directly and recurse only into folders.
                    if (v.Contains(".wav"))
                    {
                        AudioSystem.Instance.PlaySe(v.Split("/").Last().Split(".").FirstOrDefault(), target);
                        return;
                    }
                    
                    OpenSoundDirectory(target, v, currentTree + 1);
                }
            }));
            
            // The new menu is titled with the full folder path.
            var parent = new NodeData
            {
                Name = currentPath,
                Target = target,
                Children = nodeDatas
            };
            
            ObjectDebug.Current.CreateMenu(parent);
        }

        #endregion


        #region 警告信号デバッグ

        public NodeData CreateAlertSignal(GameObject target)
        {
            // Each value is the alert range used by one leaf; 0 is included.
            var parameters = new List<int>
            {
                0, 3, 5, 10, 15
            };
            return NodeData.MakeTree(parameters.Select(range => new NodeData()
            {
                Name = $"警告範囲 [{range}]", Target = target,
                Callback = () =>
                {
                    // Sends a Debug-type alert from the object's position with the chosen range,
                    // and passes 0 as the final argument.
                    GameMaster.FigureAll.SendAlertSignal(Command.AlertSignalResponse.Types.AlertType.Debug,
                        target.transform.position.ToQuabetro(), range, 0);
                }
            }));
        }

        #endregion
    }
}
