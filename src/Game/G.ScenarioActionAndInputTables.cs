/*
 * Loads master-data tables into the static partial class G and builds lookup indexes over them.
 * Each region has the same flow: a load method gets a list from LoadPbFiles, wraps it in a
 * read-only view, and fills one or more dictionaries keyed by a record field. The public Find and
 * TryGet methods read only those dictionaries, so a table's load method must have run before they
 * are called. Tables whose key may repeat are indexed as Key to List, and AnimMoveSpeed and
 * AiReservedActionSet also get a two-level Key to Key index. Unload methods null the list and its
 * wrapper.
 */
namespace Game
{
    /// <summary>
    /// マスタデータ検索クラス
    /// </summary>
    public partial class G
    {
        #region ActorInfo

        /// <summary>
        /// Loads the ActorInfo table and indexes it by ActorKey into ActorInfoByActorKey_. No Find
        /// or TryGet method for ActorInfo appears in this region.
        /// </summary>
        private static void loadActorInfo()
        {
            // The lambda calls Master.ActorInfo.CreateInstance() each time it is invoked, and
            // "ActorInfo" is the table name passed with it. The list LoadPbFiles returns becomes
            // ActorInfos_, and AsReadOnly is called on that list next.
            ActorInfos_ = LoadPbFiles(() =>
            {
                return Master.ActorInfo.CreateInstance();
            },
            "ActorInfo", null);

             // Create Read Only Cache
            readOnlyActorInfos_ = ActorInfos_.AsReadOnly();

            // Create Key Value Cache
            ActorInfoByActorKey_ = new System.Collections.Generic.Dictionary<string, Master.ActorInfo>();
            // Records are read through the ActorInfos property rather than ActorInfos_, so the
            // read-only wrapper is assigned just above. Count is read once before the loop starts.
            for (int i = 0, count = ActorInfos.Count; i < count; i++)
            {
                var record = ActorInfos[i];
                // Dictionary.Add throws ArgumentException when the key is already present. For a
                // repeated ActorKey this error is therefore logged first, and then the Add below
                // throws and ends loadActorInfo with the earlier keys already indexed. A null
                // ActorKey makes ContainsKey throw ArgumentNullException instead.
                if (ActorInfoByActorKey_.ContainsKey(record.ActorKey))
                {
                    Game.Logger.Error("ActorKeyがかぶっています, Type=ActorInfo, ID=" + record.ActorKey, "");
                }
                ActorInfoByActorKey_.Add(record.ActorKey, record);
            }

        }

        /// <summary>
        /// Releases the ActorInfo list and its read-only wrapper; code that reads them afterwards
        /// sees null until loadActorInfo runs again.
        /// </summary>
        private static void unloadActorInfo()
        {
            ActorInfos_ = null;
            readOnlyActorInfos_ = null;
        }


        #endregion



        #region ScenarioInfo

        /// <summary>
        /// Returns the read-only view built in loadScenarioInfo. The view wraps ScenarioInfos_
        /// without copying it, keeps load order, and is null after unloadScenarioInfo.
        /// </summary>
        public static System.Collections.ObjectModel.ReadOnlyCollection<Master.ScenarioInfo> ScenarioInfos
        {
            get { return readOnlyScenarioInfos_; }
        }

        /// <summary>
        /// Looks up one ScenarioInfo by Id in ScenarioInfoById_. On a miss it throws
        /// System.Exception naming the Id when errorIfNotFound is true (the default), and returns
        /// null otherwise. DebuggerNonUserCode lets a debugger using Just My Code step over it. A
        /// null key_ throws ArgumentNullException from the dictionary in both modes.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public static Master.ScenarioInfo FindScenarioInfoById(string key_, bool errorIfNotFound = true)
        {
            Master.ScenarioInfo found;
            if (ScenarioInfoById_.TryGetValue(key_, out found))
            {
                return found;
            }
            else
            {
                if (errorIfNotFound)
                {
                    throw new System.Exception("ScenarioInfo が見つかりません。 Id = " + key_);
                }
                return null;
            }
        }

        /// <summary>
        /// Non-throwing form of FindScenarioInfoById: on a miss TryGetValue returns false and sets
        /// found to null.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public static bool TryGetScenarioInfoById(string key_, out Master.ScenarioInfo found)
        {
            return ScenarioInfoById_.TryGetValue(key_, out found);
        }

        /// <summary>
        /// Checks only whether the Id is present without fetching the record. This is the only
        /// Exists method among the tables in this file.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public static bool ExistsScenarioInfoById(string key_)
        {
            return ScenarioInfoById_.ContainsKey(key_);
        }

        /// <summary>
        /// The wrapper must be assigned before the index loop, because the loop reads through the
        /// ScenarioInfos property, which returns readOnlyScenarioInfos_. With the steps swapped,
        /// the loop would read the previous wrapper or null.
        /// </summary>
        private static void loadScenarioInfo()
        {
            ScenarioInfos_ = LoadPbFiles(() =>
            {
                return Master.ScenarioInfo.CreateInstance();
            },
            "ScenarioInfo", null);

             // Create Read Only Cache
            readOnlyScenarioInfos_ = ScenarioInfos_.AsReadOnly();

            // Create Key Value Cache
            ScenarioInfoById_ = new System.Collections.Generic.Dictionary<string, Master.ScenarioInfo>();
            // Example: for rows with Id "a", "b", "a", the first two rows are added. The third
            // logs the duplicate, and then Add throws, so loadScenarioInfo exits with
            // ScenarioInfoById_ holding only "a" and "b".
            for (int i = 0, count = ScenarioInfos.Count; i < count; i++)
            {
                var record = ScenarioInfos[i];
                if (ScenarioInfoById_.ContainsKey(record.Id))
                {
                    Game.Logger.Error("Idがかぶっています, Type=ScenarioInfo, ID=" + record.Id, "");
                }
                ScenarioInfoById_.Add(record.Id, record);
            }

        }

        private static void unloadScenarioInfo()
        {
            ScenarioInfos_ = null;
            readOnlyScenarioInfos_ = null;
        }


        #endregion



        #region KeyAmountDatabaseTemplate

        /// <summary>
        /// Read-only view over KeyAmountDatabaseTemplates_, assigned in
        /// loadKeyAmountDatabaseTemplate and null after unloadKeyAmountDatabaseTemplate.
        /// </summary>
        public static System.Collections.ObjectModel.ReadOnlyCollection<Master.KeyAmountDatabaseTemplate> KeyAmountDatabaseTemplates
        {
            get { return readOnlyKeyAmountDatabaseTemplates_; }
        }

        /// <summary>
        /// Single-record lookup keyed by the Key field. On a miss it throws when errorIfNotFound is
        /// true and returns null otherwise; the exception message labels the value as Key rather
        /// than Id.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public static Master.KeyAmountDatabaseTemplate FindKeyAmountDatabaseTemplateByKey(string key_, bool errorIfNotFound = true)
        {
            Master.KeyAmountDatabaseTemplate found;
            if (KeyAmountDatabaseTemplateByKey_.TryGetValue(key_, out found))
            {
                return found;
            }
            else
            {
                if (errorIfNotFound)
                {
                    throw new System.Exception("KeyAmountDatabaseTemplate が見つかりません。 Key = " + key_);
                }
                return null;
            }
        }

        /// <summary>
        /// Returns false with found set to null when the Key is absent; it never throws for a
        /// missing entry.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public static bool TryGetKeyAmountDatabaseTemplateByKey(string key_, out Master.KeyAmountDatabaseTemplate found)
        {
            return KeyAmountDatabaseTemplateByKey_.TryGetValue(key_, out found);
        }

        /// <summary>
        /// Follows the ScenarioInfo load order (wrapper first, then index), but indexes by
        /// record.Key instead of an Id field.
        /// </summary>
        private static void loadKeyAmountDatabaseTemplate()
        {
            KeyAmountDatabaseTemplates_ = LoadPbFiles(() =>
            {
                return Master.KeyAmountDatabaseTemplate.CreateInstance();
            },
            "KeyAmountDatabaseTemplate", null);

             // Create Read Only Cache
            readOnlyKeyAmountDatabaseTemplates_ = KeyAmountDatabaseTemplates_.AsReadOnly();

            // Create Key Value Cache
            KeyAmountDatabaseTemplateByKey_ = new System.Collections.Generic.Dictionary<string, Master.KeyAmountDatabaseTemplate>();
            for (int i = 0, count = KeyAmountDatabaseTemplates.Count; i < count; i++)
            {
                var record = KeyAmountDatabaseTemplates[i];
                // A repeated Key is logged and then rejected by Add with ArgumentException, which
                // stops the load at that record.
                if (KeyAmountDatabaseTemplateByKey_.ContainsKey(record.Key))
                {
                    Game.Logger.Error("Keyがかぶっています, Type=KeyAmountDatabaseTemplate, ID=" + record.Key, "");
                }
                KeyAmountDatabaseTemplateByKey_.Add(record.Key, record);
            }

        }

        private static void unloadKeyAmountDatabaseTemplate()
        {
            KeyAmountDatabaseTemplates_ = null;
            readOnlyKeyAmountDatabaseTemplates_ = null;
        }


        #endregion



        #region AnimMoveSpeed

        /// <summary>
        /// Read-only view over every AnimMoveSpeed row in load order, including rows that share a
        /// Key.
        /// </summary>
        public static System.Collections.ObjectModel.ReadOnlyCollection<Master.AnimMoveSpeed> AnimMoveSpeeds
        {
            get { return readOnlyAnimMoveSpeeds_; }
        }

        /// <summary>
        /// Returns all records sharing the Key, in load order. A hit returns the List stored in
        /// AnimMoveSpeedByKey_ itself, so adding to or removing from it changes what later lookups
        /// return. A miss with errorIfNotFound false returns a new empty list, so callers can
        /// iterate without a null check.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public static System.Collections.Generic.List<Master.AnimMoveSpeed> FindAnimMoveSpeedByKey(string key_, bool errorIfNotFound = true)
        {
            System.Collections.Generic.List<Master.AnimMoveSpeed> found;
            if (AnimMoveSpeedByKey_.TryGetValue(key_, out found))
            {
                return found;
            }
            else
            {
                if (errorIfNotFound)
                {
                    throw new System.Exception("AnimMoveSpeed が見つかりません。 Key = " + key_);
                }
                return new System.Collections.Generic.List<Master.AnimMoveSpeed>();
            }
        }

        /// <summary>
        /// Unlike FindAnimMoveSpeedByKey, a miss here leaves found null rather than an empty list.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public static bool TryGetAnimMoveSpeedByKey(string key_, out System.Collections.Generic.List<Master.AnimMoveSpeed> found)
        {
            return AnimMoveSpeedByKey_.TryGetValue(key_, out found);
        }

        /// <summary>
        /// Two-level lookup: the parameter id selects the outer entry by record.Key and the
        /// parameter key selects the inner entry by record.ParamId. Example: for a row with Key
        /// "k1" and ParamId "p1", the call (id "k1", key "p1") returns that row, and (id "p1", key
        /// "k1") misses.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public static Master.AnimMoveSpeed FindAnimMoveSpeedByKeyAndParamId(string id, string key, bool errorIfNotFound = true)
        {
            System.Collections.Generic.Dictionary<string, Master.AnimMoveSpeed> innerMap;
            if (AnimMoveSpeedByIdAndKey_.TryGetValue(id, out innerMap))
            {
                Master.AnimMoveSpeed found;
                if (innerMap.TryGetValue(key, out found))
                {
                    return found;
                }
            }

            // Reached both when the Key has no entry and when the Key exists but the ParamId does
            // not; the message shows both values.
            if (errorIfNotFound)
            {
                throw new System.Exception("AnimMoveSpeed が見つかりません。 Key = " + id + " ParamId = " + key);
            }

            return null;
        }

        /// <summary>
        /// Same two-step walk as FindAnimMoveSpeedByKeyAndParamId without throwing: an outer hit
        /// returns the inner TryGetValue result directly.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public static bool TryGetAnimMoveSpeedByKeyAndParamId(string id, string key, out Master.AnimMoveSpeed found)
        {
            System.Collections.Generic.Dictionary<string, Master.AnimMoveSpeed> innerMap;
            if (AnimMoveSpeedByIdAndKey_.TryGetValue(id, out innerMap))
            {
                return innerMap.TryGetValue(key, out found);
            }

            // An out parameter must be assigned on every path, so the outer-miss path sets found
            // to null explicitly.
            found = null;
            return false;
        }

        /// <summary>
        /// Builds two indexes from the same list: a Key to List grouping, then a Key to ParamId to
        /// record map. Both read through the AnimMoveSpeeds property, so they must follow the
        /// wrapper assignment.
        /// </summary>
        private static void loadAnimMoveSpeed()
        {
            AnimMoveSpeeds_ = LoadPbFiles(() =>
            {
                return Master.AnimMoveSpeed.CreateInstance();
            },
            "AnimMoveSpeed", null);

             // Create Read Only Cache
            readOnlyAnimMoveSpeeds_ = AnimMoveSpeeds_.AsReadOnly();

            // Create Key Value Cache
            AnimMoveSpeedByKey_ = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<Master.AnimMoveSpeed>>();
            // Grouping pass: the first record with a given Key creates its list, and later records
            // with that Key are appended. Repeated Keys are normal here, so nothing is logged.
            for (int i = 0, count = AnimMoveSpeeds.Count; i < count; i++)
            {
                var record = AnimMoveSpeeds[i];
                System.Collections.Generic.List<Master.AnimMoveSpeed> listInMap;
                if (!AnimMoveSpeedByKey_.TryGetValue(record.Key, out listInMap))
                {
                    listInMap = new System.Collections.Generic.List<Master.AnimMoveSpeed>();
                    AnimMoveSpeedByKey_.Add(record.Key, listInMap);
                }
                listInMap.Add(record);
            }


            // Create Dual Key Value Cache
            AnimMoveSpeedByIdAndKey_ = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, Master.AnimMoveSpeed>>();
            // The indexer assignment on the inner map means a later row with the same Key and
            // ParamId replaces the earlier one without any log. Example: rows (k1,p1,A),
            // (k1,p2,B), (k1,p1,C) give AnimMoveSpeedByKey_["k1"] = [A, B, C] but inner map {p1:
            // C, p2: B}.
            for (int i = 0; i < AnimMoveSpeeds.Count; i++)
            {
                var record = AnimMoveSpeeds[i];
                // Creates the inner dictionary the first time a Key is seen, so the indexer on the
                // next line never hits a missing outer entry.
                if (!AnimMoveSpeedByIdAndKey_.ContainsKey(record.Key))
                {
                    AnimMoveSpeedByIdAndKey_[record.Key] = new System.Collections.Generic.Dictionary<string, Master.AnimMoveSpeed>();
                }
                AnimMoveSpeedByIdAndKey_[record.Key][record.ParamId] = record;
            }

        }

        private static void unloadAnimMoveSpeed()
        {
            AnimMoveSpeeds_ = null;
            readOnlyAnimMoveSpeeds_ = null;
        }


        #endregion



        #region PlanTask

        /// <summary>
        /// Read-only view over PlanTasks_, set by loadPlanTask.
        /// </summary>
        public static System.Collections.ObjectModel.ReadOnlyCollection<Master.PlanTask> PlanTasks
        {
            get { return readOnlyPlanTasks_; }
        }

        /// <summary>
        /// Lookup keyed by an int Id, so unlike the string-keyed tables there is no null-key case.
        /// A miss throws or returns null depending on errorIfNotFound.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public static Master.PlanTask FindPlanTaskById(int key_, bool errorIfNotFound = true)
        {
            Master.PlanTask found;
            if (PlanTaskById_.TryGetValue(key_, out found))
            {
                return found;
            }
            else
            {
                if (errorIfNotFound)
                {
                    throw new System.Exception("PlanTask が見つかりません。 Id = " + key_.ToString());
                }
                return null;
            }
        }

        /// <summary>
        /// Returns false and found null for an Id not in PlanTaskById_.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public static bool TryGetPlanTaskById(int key_, out Master.PlanTask found)
        {
            return PlanTaskById_.TryGetValue(key_, out found);
        }

        /// <summary>
        /// Same load pattern as ScenarioInfo, with PlanTaskById_ keyed by the int Id field.
        /// </summary>
        private static void loadPlanTask()
        {
            PlanTasks_ = LoadPbFiles(() =>
            {
                return Master.PlanTask.CreateInstance();
            },
            "PlanTask", null);

             // Create Read Only Cache
            readOnlyPlanTasks_ = PlanTasks_.AsReadOnly();

            // Create Key Value Cache
            PlanTaskById_ = new System.Collections.Generic.Dictionary<int, Master.PlanTask>();
            for (int i = 0, count = PlanTasks.Count; i < count; i++)
            {
                var record = PlanTasks[i];
                // A repeated int Id is logged and then makes Add throw ArgumentException, ending
                // loadPlanTask at that row.
                if (PlanTaskById_.ContainsKey(record.Id))
                {
                    Game.Logger.Error("Idがかぶっています, Type=PlanTask, ID=" + record.Id.ToString(), "");
                }
                PlanTaskById_.Add(record.Id, record);
            }

        }

        private static void unloadPlanTask()
        {
            PlanTasks_ = null;
            readOnlyPlanTasks_ = null;
        }


        #endregion



        #region EffectPreset

        /// <summary>
        /// Read-only view over EffectPresets_, set by loadEffectPreset.
        /// </summary>
        public static System.Collections.ObjectModel.ReadOnlyCollection<Master.EffectPreset> EffectPresets
        {
            get { return readOnlyEffectPresets_; }
        }

        /// <summary>
        /// Single-record lookup by string Id; it throws or returns null on a miss according to
        /// errorIfNotFound.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public static Master.EffectPreset FindEffectPresetById(string key_, bool errorIfNotFound = true)
        {
            Master.EffectPreset found;
            if (EffectPresetById_.TryGetValue(key_, out found))
            {
                return found;
            }
            else
            {
                if (errorIfNotFound)
                {
                    throw new System.Exception("EffectPreset が見つかりません。 Id = " + key_);
                }
                return null;
            }
        }

        /// <summary>
        /// Returns false with found null when the Id is absent.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public static bool TryGetEffectPresetById(string key_, out Master.EffectPreset found)
        {
            return EffectPresetById_.TryGetValue(key_, out found);
        }

        /// <summary>
        /// Loads EffectPreset rows and builds the unique EffectPresetById_ index, logging a
        /// repeated Id just before Add throws on it.
        /// </summary>
        private static void loadEffectPreset()
        {
            EffectPresets_ = LoadPbFiles(() =>
            {
                return Master.EffectPreset.CreateInstance();
            },
            "EffectPreset", null);

             // Create Read Only Cache
            readOnlyEffectPresets_ = EffectPresets_.AsReadOnly();

            // Create Key Value Cache
            EffectPresetById_ = new System.Collections.Generic.Dictionary<string, Master.EffectPreset>();
            for (int i = 0, count = EffectPresets.Count; i < count; i++)
            {
                var record = EffectPresets[i];
                if (EffectPresetById_.ContainsKey(record.Id))
                {
                    Game.Logger.Error("Idがかぶっています, Type=EffectPreset, ID=" + record.Id, "");
                }
                EffectPresetById_.Add(record.Id, record);
            }

        }

        private static void unloadEffectPreset()
        {
            EffectPresets_ = null;
            readOnlyEffectPresets_ = null;
        }


        #endregion



        #region ActionSkillTemplate

        /// <summary>
        /// The public name is ActionSkills, while the record type is Master.ActionSkillTemplate.
        /// </summary>
        public static System.Collections.ObjectModel.ReadOnlyCollection<Master.ActionSkillTemplate> ActionSkills
        {
            get { return readOnlyActionSkills_; }
        }

        /// <summary>
        /// Looks up an ActionSkillTemplate by Id. The miss message says ActionSkill, matching the
        /// member names rather than the record type.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public static Master.ActionSkillTemplate FindActionSkillById(string key_, bool errorIfNotFound = true)
        {
            Master.ActionSkillTemplate found;
            if (ActionSkillById_.TryGetValue(key_, out found))
            {
                return found;
            }
            else
            {
                if (errorIfNotFound)
                {
                    throw new System.Exception("ActionSkill が見つかりません。 Id = " + key_);
                }
                return null;
            }
        }

        /// <summary>
        /// Returns false with found null for an unknown Id.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public static bool TryGetActionSkillById(string key_, out Master.ActionSkillTemplate found)
        {
            return ActionSkillById_.TryGetValue(key_, out found);
        }

        /// <summary>
        /// The table name passed to LoadPbFiles is "ActionSkillTemplate", the type name, while the
        /// fields use the shorter ActionSkill names.
        /// </summary>
        private static void loadActionSkill()
        {
            ActionSkills_ = LoadPbFiles(() =>
            {
                return Master.ActionSkillTemplate.CreateInstance();
            },
            "ActionSkillTemplate", null);

             // Create Read Only Cache
            readOnlyActionSkills_ = ActionSkills_.AsReadOnly();

            // Create Key Value Cache
            ActionSkillById_ = new System.Collections.Generic.Dictionary<string, Master.ActionSkillTemplate>();
            for (int i = 0, count = ActionSkills.Count; i < count; i++)
            {
                var record = ActionSkills[i];
                // A duplicate Id is logged under Type=ActionSkillTemplate before Add throws.
                if (ActionSkillById_.ContainsKey(record.Id))
                {
                    Game.Logger.Error("Idがかぶっています, Type=ActionSkillTemplate, ID=" + record.Id, "");
                }
                ActionSkillById_.Add(record.Id, record);
            }

        }

        private static void unloadActionSkill()
        {
            ActionSkills_ = null;
            readOnlyActionSkills_ = null;
        }


        #endregion



        #region CombatAction

        /// <summary>
        /// Read-only view over all CombatAction rows, including rows that share an Id.
        /// </summary>
        public static System.Collections.ObjectModel.ReadOnlyCollection<Master.CombatAction> CombatActions
        {
            get { return readOnlyCombatActions_; }
        }

        /// <summary>
        /// Returns every CombatAction with the given Id. A hit returns the list stored in
        /// CombatActionById_, and a miss with errorIfNotFound false returns a fresh empty list
        /// rather than null.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public static System.Collections.Generic.List<Master.CombatAction> FindCombatActionById(string key_, bool errorIfNotFound = true)
        {
            System.Collections.Generic.List<Master.CombatAction> found;
            if (CombatActionById_.TryGetValue(key_, out found))
            {
                return found;
            }
            else
            {
                if (errorIfNotFound)
                {
                    throw new System.Exception("CombatAction が見つかりません。 Id = " + key_);
                }
                return new System.Collections.Generic.List<Master.CombatAction>();
            }
        }

        /// <summary>
        /// A miss leaves found null, not empty.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public static bool TryGetCombatActionById(string key_, out System.Collections.Generic.List<Master.CombatAction> found)
        {
            return CombatActionById_.TryGetValue(key_, out found);
        }

        /// <summary>
        /// Groups CombatAction rows by Id. There is no uniqueness check, so any number of rows may
        /// share an Id.
        /// </summary>
        private static void loadCombatAction()
        {
            CombatActions_ = LoadPbFiles(() =>
            {
                return Master.CombatAction.CreateInstance();
            },
            "CombatAction", null);

             // Create Read Only Cache
            readOnlyCombatActions_ = CombatActions_.AsReadOnly();

            // Create Key Value Cache
            CombatActionById_ = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<Master.CombatAction>>();
            for (int i = 0, count = CombatActions.Count; i < count; i++)
            {
                var record = CombatActions[i];
                System.Collections.Generic.List<Master.CombatAction> listInMap;
                // The first row for an Id creates and registers its list. Every later row with
                // that Id is appended, so each list keeps load order.
                if (!CombatActionById_.TryGetValue(record.Id, out listInMap))
                {
                    listInMap = new System.Collections.Generic.List<Master.CombatAction>();
                    CombatActionById_.Add(record.Id, listInMap);
                }
                listInMap.Add(record);
            }

        }

        private static void unloadCombatAction()
        {
            CombatActions_ = null;
            readOnlyCombatActions_ = null;
        }


        #endregion



        #region PartyPlanInfo

        /// <summary>
        /// Read-only view over PartyPlanInfos_, set by loadPartyPlanInfo.
        /// </summary>
        public static System.Collections.ObjectModel.ReadOnlyCollection<Master.PartyPlanInfo> PartyPlanInfos
        {
            get { return readOnlyPartyPlanInfos_; }
        }

        /// <summary>
        /// Lookup by int Id; the Id is converted with ToString only to build the exception message.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public static Master.PartyPlanInfo FindPartyPlanInfoById(int key_, bool errorIfNotFound = true)
        {
            Master.PartyPlanInfo found;
            if (PartyPlanInfoById_.TryGetValue(key_, out found))
            {
                return found;
            }
            else
            {
                if (errorIfNotFound)
                {
                    throw new System.Exception("PartyPlanInfo が見つかりません。 Id = " + key_.ToString());
                }
                return null;
            }
        }

        /// <summary>
        /// Returns false with found null for an Id not loaded.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public static bool TryGetPartyPlanInfoById(int key_, out Master.PartyPlanInfo found)
        {
            return PartyPlanInfoById_.TryGetValue(key_, out found);
        }

        /// <summary>
        /// Same unique-index load as PlanTask, keyed by the int Id field.
        /// </summary>
        private static void loadPartyPlanInfo()
        {
            PartyPlanInfos_ = LoadPbFiles(() =>
            {
                return Master.PartyPlanInfo.CreateInstance();
            },
            "PartyPlanInfo", null);

             // Create Read Only Cache
            readOnlyPartyPlanInfos_ = PartyPlanInfos_.AsReadOnly();

            // Create Key Value Cache
            PartyPlanInfoById_ = new System.Collections.Generic.Dictionary<int, Master.PartyPlanInfo>();
            for (int i = 0, count = PartyPlanInfos.Count; i < count; i++)
            {
                var record = PartyPlanInfos[i];
                if (PartyPlanInfoById_.ContainsKey(record.Id))
                {
                    Game.Logger.Error("Idがかぶっています, Type=PartyPlanInfo, ID=" + record.Id.ToString(), "");
                }
                PartyPlanInfoById_.Add(record.Id, record);
            }

        }

        private static void unloadPartyPlanInfo()
        {
            PartyPlanInfos_ = null;
            readOnlyPartyPlanInfos_ = null;
        }


        #endregion



        #region ScopePattern

        /// <summary>
        /// Read-only view over ScopePatterns_, set by loadScopePattern.
        /// </summary>
        public static System.Collections.ObjectModel.ReadOnlyCollection<Master.ScopePattern> ScopePatterns
        {
            get { return readOnlyScopePatterns_; }
        }

        /// <summary>
        /// Single-record lookup by string Id; it throws or returns null on a miss according to
        /// errorIfNotFound.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public static Master.ScopePattern FindScopePatternById(string key_, bool errorIfNotFound = true)
        {
            Master.ScopePattern found;
            if (ScopePatternById_.TryGetValue(key_, out found))
            {
                return found;
            }
            else
            {
                if (errorIfNotFound)
                {
                    throw new System.Exception("ScopePattern が見つかりません。 Id = " + key_);
                }
                return null;
            }
        }

        /// <summary>
        /// Returns false with found null when the Id is absent.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public static bool TryGetScopePatternById(string key_, out Master.ScopePattern found)
        {
            return ScopePatternById_.TryGetValue(key_, out found);
        }

        /// <summary>
        /// Loads ScopePattern rows into ScopePatternById_, where a repeated Id is logged and then
        /// rejected by Add.
        /// </summary>
        private static void loadScopePattern()
        {
            ScopePatterns_ = LoadPbFiles(() =>
            {
                return Master.ScopePattern.CreateInstance();
            },
            "ScopePattern", null);

             // Create Read Only Cache
            readOnlyScopePatterns_ = ScopePatterns_.AsReadOnly();

            // Create Key Value Cache
            ScopePatternById_ = new System.Collections.Generic.Dictionary<string, Master.ScopePattern>();
            for (int i = 0, count = ScopePatterns.Count; i < count; i++)
            {
                var record = ScopePatterns[i];
                if (ScopePatternById_.ContainsKey(record.Id))
                {
                    Game.Logger.Error("Idがかぶっています, Type=ScopePattern, ID=" + record.Id, "");
                }
                ScopePatternById_.Add(record.Id, record);
            }

        }

        private static void unloadScopePattern()
        {
            ScopePatterns_ = null;
            readOnlyScopePatterns_ = null;
        }


        #endregion



        #region InputKeyMapping

        /// <summary>
        /// Read-only view over every InputKeyMapping row, including rows that share an Id.
        /// </summary>
        public static System.Collections.ObjectModel.ReadOnlyCollection<Master.InputKeyMapping> InputKeyMappings
        {
            get { return readOnlyInputKeyMappings_; }
        }

        /// <summary>
        /// Returns the list of mappings stored under the Id. A miss with errorIfNotFound false
        /// returns a new empty list, which is not stored in the index.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public static System.Collections.Generic.List<Master.InputKeyMapping> FindInputKeyMappingById(string key_, bool errorIfNotFound = true)
        {
            System.Collections.Generic.List<Master.InputKeyMapping> found;
            if (InputKeyMappingById_.TryGetValue(key_, out found))
            {
                return found;
            }
            else
            {
                if (errorIfNotFound)
                {
                    throw new System.Exception("InputKeyMapping が見つかりません。 Id = " + key_);
                }
                return new System.Collections.Generic.List<Master.InputKeyMapping>();
            }
        }

        /// <summary>
        /// A miss leaves found null.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public static bool TryGetInputKeyMappingById(string key_, out System.Collections.Generic.List<Master.InputKeyMapping> found)
        {
            return InputKeyMappingById_.TryGetValue(key_, out found);
        }

        /// <summary>
        /// Groups InputKeyMapping rows by Id in load order without checking for duplicates.
        /// </summary>
        private static void loadInputKeyMapping()
        {
            InputKeyMappings_ = LoadPbFiles(() =>
            {
                return Master.InputKeyMapping.CreateInstance();
            },
            "InputKeyMapping", null);

             // Create Read Only Cache
            readOnlyInputKeyMappings_ = InputKeyMappings_.AsReadOnly();

            // Create Key Value Cache
            InputKeyMappingById_ = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<Master.InputKeyMapping>>();
            for (int i = 0, count = InputKeyMappings.Count; i < count; i++)
            {
                var record = InputKeyMappings[i];
                System.Collections.Generic.List<Master.InputKeyMapping> listInMap;
                if (!InputKeyMappingById_.TryGetValue(record.Id, out listInMap))
                {
                    listInMap = new System.Collections.Generic.List<Master.InputKeyMapping>();
                    InputKeyMappingById_.Add(record.Id, listInMap);
                }
                listInMap.Add(record);
            }

        }

        private static void unloadInputKeyMapping()
        {
            InputKeyMappings_ = null;
            readOnlyInputKeyMappings_ = null;
        }


        #endregion



        #region InputKeyBinding

        /// <summary>
        /// Read-only view over InputKeyBindings_, set by loadInputKeyBinding.
        /// </summary>
        public static System.Collections.ObjectModel.ReadOnlyCollection<Master.InputKeyBinding> InputKeyBindings
        {
            get { return readOnlyInputKeyBindings_; }
        }

        /// <summary>
        /// Lookup by the Id field through InputKeyBindingById_.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public static Master.InputKeyBinding FindInputKeyBindingById(string key_, bool errorIfNotFound = true)
        {
            Master.InputKeyBinding found;
            if (InputKeyBindingById_.TryGetValue(key_, out found))
            {
                return found;
            }
            else
            {
                if (errorIfNotFound)
                {
                    throw new System.Exception("InputKeyBinding が見つかりません。 Id = " + key_);
                }
                return null;
            }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public static bool TryGetInputKeyBindingById(string key_, out Master.InputKeyBinding found)
        {
            return InputKeyBindingById_.TryGetValue(key_, out found);
        }

        /// <summary>
        /// Lookup by the Path field through a second, separate index, InputKeyBindingByPath_. The
        /// same record can be reached by either its Id or its Path.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public static Master.InputKeyBinding FindInputKeyBindingByPath(string key_, bool errorIfNotFound = true)
        {
            Master.InputKeyBinding found;
            if (InputKeyBindingByPath_.TryGetValue(key_, out found))
            {
                return found;
            }
            else
            {
                if (errorIfNotFound)
                {
                    throw new System.Exception("InputKeyBinding が見つかりません。 Path = " + key_);
                }
                return null;
            }
        }

        /// <summary>
        /// Returns false with found null when no binding has that Path.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public static bool TryGetInputKeyBindingByPath(string key_, out Master.InputKeyBinding found)
        {
            return InputKeyBindingByPath_.TryGetValue(key_, out found);
        }

        /// <summary>
        /// Builds two unique indexes in sequence. A repeated Id throws in the first loop, so the
        /// Path index is then not built at all during this call.
        /// </summary>
        private static void loadInputKeyBinding()
        {
            InputKeyBindings_ = LoadPbFiles(() =>
            {
                return Master.InputKeyBinding.CreateInstance();
            },
            "InputKeyBinding", null);

             // Create Read Only Cache
            readOnlyInputKeyBindings_ = InputKeyBindings_.AsReadOnly();

            // Create Key Value Cache
            InputKeyBindingById_ = new System.Collections.Generic.Dictionary<string, Master.InputKeyBinding>();
            for (int i = 0, count = InputKeyBindings.Count; i < count; i++)
            {
                var record = InputKeyBindings[i];
                if (InputKeyBindingById_.ContainsKey(record.Id))
                {
                    Game.Logger.Error("Idがかぶっています, Type=InputKeyBinding, ID=" + record.Id, "");
                }
                InputKeyBindingById_.Add(record.Id, record);
            }


            // Create Key Value Cache
            InputKeyBindingByPath_ = new System.Collections.Generic.Dictionary<string, Master.InputKeyBinding>();
            for (int i = 0, count = InputKeyBindings.Count; i < count; i++)
            {
                var record = InputKeyBindings[i];
                // A repeated Path is logged, and then Add throws, ending the second loop. The log
                // text labels the Path value as ID.
                if (InputKeyBindingByPath_.ContainsKey(record.Path))
                {
                    Game.Logger.Error("Pathがかぶっています, Type=InputKeyBinding, ID=" + record.Path, "");
                }
                InputKeyBindingByPath_.Add(record.Path, record);
            }

        }

        private static void unloadInputKeyBinding()
        {
            InputKeyBindings_ = null;
            readOnlyInputKeyBindings_ = null;
        }


        #endregion



        #region InputMapDefaultLayer

        /// <summary>
        /// Read-only view over InputMapDefaultLayers_, set by loadInputMapDefaultLayer.
        /// </summary>
        public static System.Collections.ObjectModel.ReadOnlyCollection<Master.InputMapDefaultLayer> InputMapDefaultLayers
        {
            get { return readOnlyInputMapDefaultLayers_; }
        }

        /// <summary>
        /// Single-record lookup by string Id; it throws or returns null on a miss according to
        /// errorIfNotFound.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public static Master.InputMapDefaultLayer FindInputMapDefaultLayerById(string key_, bool errorIfNotFound = true)
        {
            Master.InputMapDefaultLayer found;
            if (InputMapDefaultLayerById_.TryGetValue(key_, out found))
            {
                return found;
            }
            else
            {
                if (errorIfNotFound)
                {
                    throw new System.Exception("InputMapDefaultLayer が見つかりません。 Id = " + key_);
                }
                return null;
            }
        }

        /// <summary>
        /// Returns false with found null for an unknown Id.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public static bool TryGetInputMapDefaultLayerById(string key_, out Master.InputMapDefaultLayer found)
        {
            return InputMapDefaultLayerById_.TryGetValue(key_, out found);
        }

        /// <summary>
        /// Loads InputMapDefaultLayer rows into the unique InputMapDefaultLayerById_ index, logging
        /// a repeated Id before Add throws.
        /// </summary>
        private static void loadInputMapDefaultLayer()
        {
            InputMapDefaultLayers_ = LoadPbFiles(() =>
            {
                return Master.InputMapDefaultLayer.CreateInstance();
            },
            "InputMapDefaultLayer", null);

             // Create Read Only Cache
            readOnlyInputMapDefaultLayers_ = InputMapDefaultLayers_.AsReadOnly();

            // Create Key Value Cache
            InputMapDefaultLayerById_ = new System.Collections.Generic.Dictionary<string, Master.InputMapDefaultLayer>();
            for (int i = 0, count = InputMapDefaultLayers.Count; i < count; i++)
            {
                var record = InputMapDefaultLayers[i];
                if (InputMapDefaultLayerById_.ContainsKey(record.Id))
                {
                    Game.Logger.Error("Idがかぶっています, Type=InputMapDefaultLayer, ID=" + record.Id, "");
                }
                InputMapDefaultLayerById_.Add(record.Id, record);
            }

        }

        private static void unloadInputMapDefaultLayer()
        {
            InputMapDefaultLayers_ = null;
            readOnlyInputMapDefaultLayers_ = null;
        }


        #endregion



        #region AiReservedActionSet

        /// <summary>
        /// Read-only view over all AiReservedActionSet rows, including rows that share an Id.
        /// </summary>
        public static System.Collections.ObjectModel.ReadOnlyCollection<Master.AiReservedActionSet> AiReservedActionSets
        {
            get { return readOnlyAiReservedActionSets_; }
        }

        /// <summary>
        /// Returns every set row stored under the Id, as the live list from
        /// AiReservedActionSetById_. A miss with errorIfNotFound false returns a new empty list.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public static System.Collections.Generic.List<Master.AiReservedActionSet> FindAiReservedActionSetById(string key_, bool errorIfNotFound = true)
        {
            System.Collections.Generic.List<Master.AiReservedActionSet> found;
            if (AiReservedActionSetById_.TryGetValue(key_, out found))
            {
                return found;
            }
            else
            {
                if (errorIfNotFound)
                {
                    throw new System.Exception("AiReservedActionSet が見つかりません。 Id = " + key_);
                }
                return new System.Collections.Generic.List<Master.AiReservedActionSet>();
            }
        }

        /// <summary>
        /// A miss leaves found null, unlike the empty list from FindAiReservedActionSetById.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public static bool TryGetAiReservedActionSetById(string key_, out System.Collections.Generic.List<Master.AiReservedActionSet> found)
        {
            return AiReservedActionSetById_.TryGetValue(key_, out found);
        }

        /// <summary>
        /// Two-level lookup: the parameter id matches record.Id and the parameter key matches
        /// record.SetKey. It throws on a miss at either level when errorIfNotFound is true, and
        /// returns null otherwise.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public static Master.AiReservedActionSet FindAiReservedActionSetByIdAndSetKey(string id, string key, bool errorIfNotFound = true)
        {
            System.Collections.Generic.Dictionary<string, Master.AiReservedActionSet> innerMap;
            if (AiReservedActionSetByIdAndKey_.TryGetValue(id, out innerMap))
            {
                Master.AiReservedActionSet found;
                if (innerMap.TryGetValue(key, out found))
                {
                    return found;
                }
            }

            if (errorIfNotFound)
            {
                throw new System.Exception("AiReservedActionSet が見つかりません。 Id = " + id + " SetKey = " + key);
            }

            return null;
        }

        /// <summary>
        /// Non-throwing form of the two-level lookup; when the outer Id is missing, found is set to
        /// null explicitly because an out parameter must be assigned.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public static bool TryGetAiReservedActionSetByIdAndSetKey(string id, string key, out Master.AiReservedActionSet found)
        {
            System.Collections.Generic.Dictionary<string, Master.AiReservedActionSet> innerMap;
            if (AiReservedActionSetByIdAndKey_.TryGetValue(id, out innerMap))
            {
                return innerMap.TryGetValue(key, out found);
            }

            found = null;
            return false;
        }

        /// <summary>
        /// Builds the Id grouping first and the Id to SetKey map second, both read through the
        /// AiReservedActionSets property after its wrapper is set.
        /// </summary>
        private static void loadAiReservedActionSet()
        {
            AiReservedActionSets_ = LoadPbFiles(() =>
            {
                return Master.AiReservedActionSet.CreateInstance();
            },
            "AiReservedActionSet", null);

             // Create Read Only Cache
            readOnlyAiReservedActionSets_ = AiReservedActionSets_.AsReadOnly();

            // Create Key Value Cache
            AiReservedActionSetById_ = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<Master.AiReservedActionSet>>();
            for (int i = 0, count = AiReservedActionSets.Count; i < count; i++)
            {
                var record = AiReservedActionSets[i];
                System.Collections.Generic.List<Master.AiReservedActionSet> listInMap;
                // The first row with an Id creates its list, and later rows with that Id are
                // appended in load order.
                if (!AiReservedActionSetById_.TryGetValue(record.Id, out listInMap))
                {
                    listInMap = new System.Collections.Generic.List<Master.AiReservedActionSet>();
                    AiReservedActionSetById_.Add(record.Id, listInMap);
                }
                listInMap.Add(record);
            }


            // Create Dual Key Value Cache
            AiReservedActionSetByIdAndKey_ = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, Master.AiReservedActionSet>>();
            // Unlike the grouping above, this map keeps one row per Id and SetKey pair. A later
            // row with the same pair overwrites the earlier one without a log, though both stay in
            // the Id list.
            for (int i = 0; i < AiReservedActionSets.Count; i++)
            {
                var record = AiReservedActionSets[i];
                if (!AiReservedActionSetByIdAndKey_.ContainsKey(record.Id))
                {
                    AiReservedActionSetByIdAndKey_[record.Id] = new System.Collections.Generic.Dictionary<string, Master.AiReservedActionSet>();
                }
                AiReservedActionSetByIdAndKey_[record.Id][record.SetKey] = record;
            }

        }

        private static void unloadAiReservedActionSet()
        {
            AiReservedActionSets_ = null;
            readOnlyAiReservedActionSets_ = null;
        }


        #endregion



        #region MapTemplate

        /// <summary>
        /// Returns the readOnlyMapTemplates_ field. No load, unload or lookup members for
        /// MapTemplate appear in this region.
        /// </summary>
        public static System.Collections.ObjectModel.ReadOnlyCollection<Master.MapTemplate> MapTemplates
        {
            get { return readOnlyMapTemplates_; }
        }

        #endregion

    }
}
