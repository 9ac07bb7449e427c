/*
 * Walk variant that adds no columns: it parses exactly like ScenarioCommandWalk and differs only
 * by its type.
 */
using Game;
using UnityEngine;
using Utage;
using static Quabetro.Scenario.ScenarioPlayer;

namespace Quabetro.Scenario
{
    public class ScenarioCommandWalkFadeout : ScenarioCommandWalk
    {
        public ScenarioCommandWalkFadeout(StringGridRow row) : base(row)
        {
        }
    }
}
