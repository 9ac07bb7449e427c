/*
 * Carries out scenario look-at commands for the player's figure, its active party, a separately
 * supplied partner, or actors found by key through Middleware.GameMaster.ActorAll.
 * SetOwnerAndParty and SetPartner fill the cached transforms and LookAtSystemMediator components,
 * and the look-at methods read only those caches plus the key lookup. Because of that, the setters
 * must run first, or the Owner, Party and Partner cases see null or empty data. Execute routes
 * each command by its Type. Face commands act through each mediator's LookAtSystem, while body
 * commands rotate the actors' transforms directly.
 */
namespace Quabetro.Scenario
{
    public class ScenarioCommandExecutorLookAt
    {
        private UnityEngine.Transform              ownerTransform_;
        /// <summary>
        /// Kept index-aligned with partyLookAtSystemMediators_: entry i in both lists comes from
        /// the same party figure, which PartyMember1 to PartyMember3 rely on.
        /// </summary>
        private System.Collections.Generic.List<UnityEngine.Transform> partyTransforms_ = new();
        private UnityEngine.Transform              partnerTransform_;
        private LookAtSystemMediator		 ownerLookAtSystemMediator_;
        private System.Collections.Generic.List<LookAtSystemMediator> partyLookAtSystemMediators_ = new ();
        private LookAtSystemMediator		 partnerLookAtSystemMediator_;

        /// <summary>
        /// Rebuilds the owner and party caches from the current game board. Calling it again
        /// replaces the previous party rather than appending to it.
        /// </summary>
        public void SetOwnerAndParty()
        {
            var ownerFigure = GameManager.GameBoard.GetFigure(Home.Info.Player.Id);

            var partyFigures = new System.Collections.Generic.List<IReadOnlyFigure>();
            foreach (var x in ownerFigure.Data.PartyMembers)
            {
                // Party members missing from the board or whose Data.CanAction is false are
                // dropped. With three members where the second cannot act, PartyMember2 then
                // refers to the third.
                if (GameManager.GameBoard.TryGetFigure(x.Id, out var y)
                    && y.Data.CanAction)
                {
                    partyFigures.Add(y);
                }
            }

            ownerTransform_             = ownerFigure.Transform;
            // GetComponentInChildren yields null when the figure has no mediator. The face methods
            // skip such entries, and target resolution falls back to AppUtil.GetBeenSeenTransform
            // for the owner.
            ownerLookAtSystemMediator_ = ownerFigure.Transform.GetComponentInChildren<LookAtSystemMediator>();

            // Both lists are cleared together so their indices stay aligned after a refresh.
            partyTransforms_.Clear();
            partyLookAtSystemMediators_.Clear();
            foreach (var x in partyFigures)
            {
                partyTransforms_.Add(x.Transform);
                partyLookAtSystemMediators_.Add(x.Transform.GetComponentInChildren<LookAtSystemMediator>());
            }
        }

        /// <summary>
        /// Stores the partner as given, without checks. Either argument may be null, and the
        /// look-at methods then skip it or fall back.
        /// </summary>
        public void SetPartner
        (
	        UnityEngine.Transform partnerTransform,
	        LookAtSystemMediator		 partnerLookAtSystemMediator
        )
        {
            partnerTransform_                               = partnerTransform;
            partnerLookAtSystemMediator_ = partnerLookAtSystemMediator;
        }

	    /// <summary>
	    /// Logs every command before dispatch. A Type other than the three handled values is logged
	    /// and then ignored.
	    /// </summary>
	    public void Execute(ScenarioCommandLookAt cmd)
        {
            Logger.Log($"{nameof(ScenarioCommandLookAt)} " +
                       $"{cmd.ActorA} {cmd.ActorKeyA} → " +
                       $"{cmd.ActorB} {cmd.ActorKeyB} " +
                       $"{cmd.Type} {cmd.PositionPresetKey}"
            );
            switch (cmd.Type)
            {
                case ScenarioCommandLookAt.LookAtType.Face:
                    FaceLookAt(cmd.ActorA, cmd.ActorB, cmd.ActorKeyA, cmd.ActorKeyB);
                    break;

                case ScenarioCommandLookAt.LookAtType.FaceToPositionPresetKey:
                    faceLookAt(cmd.ActorA, cmd.PositionPresetKey, cmd.ActorKeyA);
                    break;

                case ScenarioCommandLookAt.LookAtType.Body:
                    BodyLookAt(cmd.ActorA, cmd.ActorB, cmd.ActorKeyA, cmd.ActorKeyB);
                    break;
            }
        }

	    /// <summary>
	    /// Forces the face of each actor selected by a to look at the point resolved from b. When b
	    /// resolves to no transform, it cancels any forced look instead. actorKeyA is used only
	    /// when a is ActorKey, and actorKeyB only when b is ActorKey.
	    /// </summary>
	    public void FaceLookAt(
		    ScenarioCommandManager.ActorTypes a,
		    ScenarioCommandManager.ActorTypes b,
		    string actorKeyA = "",
		    string actorKeyB = ""
		    )
        {
            var lookAtSystemMediators = new System.Collections.Generic.List<LookAtSystemMediator>();
            switch (a)
            {
	            case ScenarioCommandManager.ActorTypes.Owner:
		            lookAtSystemMediators.Add(ownerLookAtSystemMediator_);
		            break;
	            case ScenarioCommandManager.ActorTypes.Partner:
		            lookAtSystemMediators.Add(partnerLookAtSystemMediator_);
		            break;
	            case ScenarioCommandManager.ActorTypes.Party:
		            lookAtSystemMediators.AddRange(partyLookAtSystemMediators_);
		            break;
				case ScenarioCommandManager.ActorTypes.PartyAll:
		            lookAtSystemMediators.Add(ownerLookAtSystemMediator_);
		            lookAtSystemMediators.AddRange(partyLookAtSystemMediators_);
		            break;
				// PartyMember1 to PartyMember3 map to indices 0 to 2 and add nothing if the party
				// is shorter. With a two-member party, PartyMember3 leaves the list empty.
				case ScenarioCommandManager.ActorTypes.PartyMember1:
		            if (partyLookAtSystemMediators_.Count > 0)
		            {
			            lookAtSystemMediators.Add(partyLookAtSystemMediators_[0]);
		            }
		            break;
				case ScenarioCommandManager.ActorTypes.PartyMember2:
		            if (partyLookAtSystemMediators_.Count > 1)
		            {
			            lookAtSystemMediators.Add(partyLookAtSystemMediators_[1]);
		            }
		            break;
				case ScenarioCommandManager.ActorTypes.PartyMember3:
		            if (partyLookAtSystemMediators_.Count > 2)
		            {
			            lookAtSystemMediators.Add(partyLookAtSystemMediators_[2]);
		            }
		            break;
				// An unknown actorKeyA adds nothing, which ends in the empty-list error below.
				case ScenarioCommandManager.ActorTypes.ActorKey:
					if (Quabetro.Middleware.GameMaster.ActorAll.TryGetActor(actorKeyA, out var actorA))
					{
						lookAtSystemMediators.Add(actorA.LookAtSystemMediator);
					}
					break;
            }

            // Reached when a is None, a party slot is missing, the party is empty, or a key is
            // unknown. The method logs an error and changes no actor.
            if (!lookAtSystemMediators.Valid())
            {
                Logger.LogError("lookAtSystemMediators is empty", nameof(ScenarioCommandLookAt));
                return;
            }

            // Resolved before the switch, whatever b is. An empty or null key, or one unknown to
            // ActorAll, leaves it null.
            var lookAtTargetLookAtSystemMediator = actorKeyB.IsNullOrEmpty() ? null :
            (
	            Middleware.GameMaster.ActorAll.TryGetActor(actorKeyB, out var actorB) ? actorB.LookAtSystemMediator : null
            );
            // Owner, Partner and PartyAll prefer the mediator's looked-at transform and fall back
            // to AppUtil.GetBeenSeenTransform on the raw transform when no mediator exists. The
            // party cases have no fallback and give null. None gives null on purpose. Any other
            // value throws ScenarioException before any actor is touched.
            UnityEngine.Transform lookAtTarget = b switch
            {
	            ScenarioCommandManager.ActorTypes.None => null,
	            ScenarioCommandManager.ActorTypes.Owner => ownerLookAtSystemMediator_ ? ownerLookAtSystemMediator_.GetBeenLookedTransform() : AppUtil.GetBeenSeenTransform(ownerTransform_),
	            ScenarioCommandManager.ActorTypes.Partner => partnerLookAtSystemMediator_ ? partnerLookAtSystemMediator_.GetBeenLookedTransform() : AppUtil.GetBeenSeenTransform(partnerTransform_),
	            ScenarioCommandManager.ActorTypes.Party => partyLookAtSystemMediators_.Valid() ? partyLookAtSystemMediators_[0] ? partyLookAtSystemMediators_[0].GetBeenLookedTransform() : null : null,
	            ScenarioCommandManager.ActorTypes.PartyAll => ownerLookAtSystemMediator_ ? ownerLookAtSystemMediator_.GetBeenLookedTransform() : AppUtil.GetBeenSeenTransform(ownerTransform_),
	            ScenarioCommandManager.ActorTypes.PartyMember1 => partyLookAtSystemMediators_.Count > 0 ? partyLookAtSystemMediators_[0] ? partyLookAtSystemMediators_[0].GetBeenLookedTransform() : null : null,
	            ScenarioCommandManager.ActorTypes.PartyMember2 => partyLookAtSystemMediators_.Count > 1 ? partyLookAtSystemMediators_[1] ? partyLookAtSystemMediators_[1].GetBeenLookedTransform() : null : null,
	            ScenarioCommandManager.ActorTypes.PartyMember3 => partyLookAtSystemMediators_.Count > 2 ? partyLookAtSystemMediators_[2] ? partyLookAtSystemMediators_[2].GetBeenLookedTransform() : null : null,
	            ScenarioCommandManager.ActorTypes.ActorKey => lookAtTargetLookAtSystemMediator.IsNull() ? null : lookAtTargetLookAtSystemMediator.GetBeenLookedTransform(),
	            _ => throw new ScenarioPlayer.ScenarioException(""),
            };

            // Example: a = PartyAll and b = None gives a null target, so the owner and every party
            // member have their forced look cancelled.
            foreach (var lookAtSystemMediator in lookAtSystemMediators)
            {
                // Skips null or destroyed mediators, using Unity's object truthiness. This covers
                // figures whose mediator lookup returned null.
                if (!lookAtSystemMediator) continue;

                // A null target, from None or from an unresolved party slot or key, clears each
                // actor's forced look rather than aiming at nothing.
                if (!lookAtTarget)
                {
                    lookAtSystemMediator.LookAtSystem.CancelForceLookAt();
                    continue;
                }

                lookAtSystemMediator.LookAtSystem.ForceLookAt(lookAtTarget);
            }
        }

	    /// <summary>
	    /// Selects actors exactly as FaceLookAt does, but aims them at a named position preset
	    /// instead of another actor. An empty selection again logs an error and returns.
	    /// </summary>
	    private void faceLookAt(ScenarioCommandManager.ActorTypes a, string positionPresetKey, string actorKeyA)
        {
            var lookAtSystemMediators = new System.Collections.Generic.List<LookAtSystemMediator>();
            switch (a)
            {
	            case ScenarioCommandManager.ActorTypes.Owner:
		            lookAtSystemMediators.Add(ownerLookAtSystemMediator_);
		            break;
	            case ScenarioCommandManager.ActorTypes.Partner:
		            lookAtSystemMediators.Add(partnerLookAtSystemMediator_);
		            break;
	            case ScenarioCommandManager.ActorTypes.Party:
		            lookAtSystemMediators.AddRange(partyLookAtSystemMediators_);
		            break;
	            case ScenarioCommandManager.ActorTypes.PartyAll:
		            lookAtSystemMediators.Add(ownerLookAtSystemMediator_);
		            lookAtSystemMediators.AddRange(partyLookAtSystemMediators_);
		            break;
	            case ScenarioCommandManager.ActorTypes.PartyMember1:
		            if (partyLookAtSystemMediators_.Count > 0)
		            {
			            lookAtSystemMediators.Add(partyLookAtSystemMediators_[0]);
		            }
		            break;
				case ScenarioCommandManager.ActorTypes.PartyMember2:
		            if (partyLookAtSystemMediators_.Count > 1)
		            {
			            lookAtSystemMediators.Add(partyLookAtSystemMediators_[1]);
		            }
		            break;
				case ScenarioCommandManager.ActorTypes.PartyMember3:
		            if (partyLookAtSystemMediators_.Count > 2)
		            {
			            lookAtSystemMediators.Add(partyLookAtSystemMediators_[2]);
		            }
		            break;
	            case ScenarioCommandManager.ActorTypes.ActorKey:
		            if (Quabetro.Middleware.GameMaster.ActorAll.TryGetActor(actorKeyA, out var actorA))
		            {
			            lookAtSystemMediators.Add(actorA.LookAtSystemMediator);
		            }
		            break;
            }

            if (!lookAtSystemMediators.Valid())
            {
                Logger.LogError("lookAtSystemMediators is empty", nameof(ScenarioCommandLookAt));
                return;
            }

            foreach (var lookAtSystemMediator in lookAtSystemMediators)
            {
                if (!lookAtSystemMediator) continue;
                // The string overload of ForceLookAt takes the preset key as given. Unlike
                // FaceLookAt, there is no cancel path here.
                lookAtSystemMediator.LookAtSystem.ForceLookAt(positionPresetKey);
            }
        }

	    /// <summary>
	    /// Rotates whole actors rather than faces, using the cached transforms instead of
	    /// mediators, so figures without a LookAtSystemMediator can still turn.
	    /// </summary>
	    public void BodyLookAt(
		    ScenarioCommandManager.ActorTypes a,
		    ScenarioCommandManager.ActorTypes b,
		    string actorKeyA = "",
		    string actorKeyB = ""
	    )
        {
	        // Unlike the face methods, an empty selection is not logged. The loop below simply
	        // does nothing.
	        var lookAtTransforms = new System.Collections.Generic.List<UnityEngine.Transform>();
		    switch (a)
		    {
			    case ScenarioCommandManager.ActorTypes.Owner:
				    lookAtTransforms.Add(ownerTransform_);
				    break;
			    case ScenarioCommandManager.ActorTypes.Partner:
				    lookAtTransforms.Add(partnerTransform_);
				    break;
			    case ScenarioCommandManager.ActorTypes.Party:
				    lookAtTransforms.AddRange(partyTransforms_);
				    break;
			    case ScenarioCommandManager.ActorTypes.PartyAll:
				    lookAtTransforms.Add(ownerTransform_);
				    lookAtTransforms.AddRange(partyTransforms_);
				    break;
			    case ScenarioCommandManager.ActorTypes.PartyMember1:
				    if (partyTransforms_.Count > 0)
				    {
					    lookAtTransforms.Add(partyTransforms_[0]);
				    }
				    break;
			    case ScenarioCommandManager.ActorTypes.PartyMember2:
				    if (partyTransforms_.Count > 1)
				    {
					    lookAtTransforms.Add(partyTransforms_[1]);
				    }
				    break;
			    case ScenarioCommandManager.ActorTypes.PartyMember3:
				    if (partyTransforms_.Count > 2)
				    {
					    lookAtTransforms.Add(partyTransforms_[2]);
				    }
				    break;
			    case ScenarioCommandManager.ActorTypes.ActorKey:
				    if (Quabetro.Middleware.GameMaster.ActorAll.TryGetActor(actorKeyA, out var actorA))
				    {
					    lookAtTransforms.Add(actorA.Transform);
				    }
				    break;
		    }

	        // None has no arm here, so unlike FaceLookAt a None target throws ScenarioException
	        // instead of cancelling. PartyAll and Owner both aim at the owner's transform.
	        UnityEngine.Transform lookAtTarget = b switch
	        {
		        ScenarioCommandManager.ActorTypes.Owner => ownerTransform_,
		        ScenarioCommandManager.ActorTypes.Partner => partnerTransform_,
		        ScenarioCommandManager.ActorTypes.Party => partyTransforms_.Valid() ? partyTransforms_[0] : null,
		        ScenarioCommandManager.ActorTypes.PartyAll => ownerTransform_,
		        ScenarioCommandManager.ActorTypes.PartyMember1 => partyTransforms_.Count > 0 ? partyTransforms_[0] : null,
		        ScenarioCommandManager.ActorTypes.PartyMember2 => partyTransforms_.Count > 1 ? partyTransforms_[1] : null,
		        ScenarioCommandManager.ActorTypes.PartyMember3 => partyTransforms_.Count > 2 ? partyTransforms_[2] : null,
		        ScenarioCommandManager.ActorTypes.ActorKey => Quabetro.Middleware.GameMaster.ActorAll.TryGetActor(actorKeyB, out var actorB) ? actorB.Transform : null,
		        _ => throw new ScenarioPlayer.ScenarioException(""),
	        };

	        foreach (var lookAtTransform in lookAtTransforms)
	        {
		        // Skips actors whose transform is null or destroyed. If the target is missing,
		        // every actor is skipped, so nothing rotates and no error is reported.
		        if (!lookAtTransform || !lookAtTarget) continue;

		        // LookAtAroundAxis is called with Vector3.up as the axis for each selected actor.
		        lookAtTransform.LookAtAroundAxis(lookAtTarget, UnityEngine.Vector3.up);
	        }
        }
    }
}
