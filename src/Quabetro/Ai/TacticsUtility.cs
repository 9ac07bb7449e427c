/*
 * Keeps a table of named commands with priority levels and two active command slots, one filled by
 * team commands and one by self commands. RegisterCommand must run before any update, since
 * updates only accept names found in that table. An update lowercases the name, looks it up, and
 * overwrites its slot unless the new level is lower than the slot's current level. Current reports
 * the team slot when it is set and falls back to the self slot.
 */
using System;
using System.Linq;

namespace Quabetro.Ai
{
	public class Command
	{
		public string Name;
		public int Level;
	}

	public class Tactics
	{
		/// <summary>
		/// True whenever the team slot holds a command name, whatever the self slot holds.
		/// </summary>
		public bool IsRunningTacticsAll => !commandLevel1_.Name.IsNullOrEmpty();
		public string Current
		{
			get
			{
				if (!commandLevel1_.Name.IsNullOrEmpty())
				{
					return commandLevel1_.Name;
				}
				if (!commandLevel2_.Name.IsNullOrEmpty())
				{
					return commandLevel2_.Name;
				}
				return string.Empty;
			}
		}

		/// <summary>
		/// Both slots start at int.MinValue, so the first matching command of any level is
		/// accepted.
		/// </summary>
		private Command commandLevel1_ = new() {Name = string.Empty, Level = int.MinValue};
		private Command commandLevel2_ = new() {Name = string.Empty, Level = int.MinValue};

		public bool UpdateTeamCommand(string command)
		{
			return update(command, commandLevel1_);
		}

		public bool UpdateSelfCommand(string command)
		{
			return update(command, commandLevel2_);
		}

		private bool update(string name, Command target)
		{
			if (name.IsNullOrEmpty())
			{
				name = string.Empty;
			}

			name = name.ToLower();
			// The name is lowercased but compared exactly, so a registered name containing
			// uppercase letters can never match.
			var command = commands_.FirstOrDefault(v => v.Name.Equals(name));
			if (command == null)
			{
				return false;
			}

			// Equal levels replace each other: with the slot at 3, a level-2 command is rejected
			// and a level-3 one is accepted. A registered command with an empty name passes at any
			// level, which clears the slot.
			if (command.Level < target.Level && !command.Name.IsNullOrEmpty())
			{
				return false;
			}

			target.Name = command.Name;
			target.Level = command.Level;
			return true;
		}

		public int MainCharacter
		{
			get
			{
				var firstId = Middleware.GameMaster.ReadField.Figures
					.FirstOrDefault(v => v.TemplateId.IsMarcille())
					.Id;
				return firstId;
			}
		}

		public UnityEngine.Vector3 TargetPosition { get; set; }

		/// <summary>
		/// Replaces the whole table rather than adding to it.
		/// </summary>
		public void RegisterCommand(System.Collections.Generic.IEnumerable<Command> newCommands)
		{
			commands_.Clear();
			commands_.AddRange(newCommands);
		}

		private readonly System.Collections.Generic.List<Command> commands_ = new();
	}
}
