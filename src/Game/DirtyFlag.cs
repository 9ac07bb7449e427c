/*
 * Wraps a changed/unchanged boolean. IsDirty is true when any passed flag is set, and false for an
 * empty argument list.
 */
namespace Game
{
	/// <summary>
	/// 変更が行われたかどうかを判断するフラグ
	/// </summary>
	public struct DirtyFlag
	{
		public bool Flag { get; private set; }
		public DirtyFlag(bool flag) { Flag = flag; }

		public static bool IsDirty(params DirtyFlag[] dirties)
		{
			foreach (var dirty in dirties)
			{
				if (dirty.Flag)
				{
					return true;
				}
			}

			return false;
		}

		public static DirtyFlag ApplyDirty() => new DirtyFlag(true);
		public static DirtyFlag ClearDirty() => new DirtyFlag(false);
	}
}
