/*
 * Converts between angles in degrees and Directions values on a sixteen-, eight- or four-way
 * compass split, where 0 is front, positive angles lie to the right and negative ones to the left,
 * down to -180 for back. Each table maps a direction to its center angle. An angle belongs to a
 * direction when it lies within half a sector's width of that center, which IsInAngleRange tests
 * after normalizing every angle with QuabetroAngleCalculator.ToOnlyPlusAngleRange. The vector
 * helpers first reduce positions or stick input to a signed angle from a forward or up vector,
 * then run that angle through the same lookup. Directions missing from the sixteen-entry table are
 * rejected, or mapped to Center or a zero vector, depending on the method.
 */
using System;
using System.Collections.Generic;

namespace Game
{
	public static class Direction
	{
		public const float F = 0f;                  // Front 正面
		public const float FFR = 22.5f;              // Front Front Right 正面-正面-右
		public const float FR = 45f;                 // Front Right 正面-右
		public const float RFR = 67.5f;              // Right Front Right 右-正面-右
		public const float R = 90f;                // Right 右
		public const float RBR = 112.5f;             // Right Back Right 右-後-右
		public const float BR = 135f;                // Back Right 後-右
		public const float BBR = 157.5f;             // Back Back Right 後-後-右
		public const float B = -180f;              // Back 後
		public const float BBL = -157.5f;            // Back Back Left 後-後-左
		public const float BL = -135f;               // Back Left 後-左
		public const float LBL = -112.5f;            // Left Back Left 左-後-左
		public const float L = -90f;              // Left 左
		public const float LFL = -67.5f;             // Left Front Left 左-正面-左
		public const float FL = -45f;                // Front Left 正面-左
		public const float FFL = -22.5f;             // Front Front Left 正面-正面-左
		/// <summary>
		/// Half of one sixteenth of a turn (360 / 16 / 2), used as the window half-width by
		/// AngleToDirection; it equals what getDirectionAngleOffset returns for sixteen entries.
		/// </summary>
		public const float UnitDegree = 11.25f;

		/// <summary>
		/// Center angle of each of the sixteen directions and the reference for IsSixteenDirection,
		/// DirectionToAngle and AngleToDirection, so a direction missing here is treated as not a
		/// compass direction.
		/// </summary>
		static Dictionary<Directions, float> allDirectionAngleDic_ = new Dictionary<Directions, float>()
		{
			{Directions.Front, F },                 // Front 正面
			{Directions.FrontFrontRight, FFR },             // Front Front Right 正面-正面-右
			{Directions.FrontRight, FR },                // Front Right 正面-右
			{Directions.RightFrontRight, RFR },             // Right Front Right 右-正面-右
			{Directions.Right, R },               // Right 右
			{Directions.RightBackRight, RBR },             // Right Back Right 右-後-右
			{Directions.BackRight, BR },                // Back Right 後-右
			{Directions.BackBackRight, BBR },             // Back Back Right 後-後-右
			{Directions.Back, B },              // Back 後
			{Directions.BackBackLeft, BBL },            // Back Back Left 後-後-左
			{Directions.BackLeft, BL },               // Back Left 後-左
			{Directions.LeftBackLeft, LBL },            // Left Back Left 左-後-左
			{Directions.Left, L },              // Left 左
			{Directions.LeftFrontLeft, LFL },             // Left Front Left 左-正面-左
			{Directions.FrontLeft, FL },                // Front Left 正面-左
			{Directions.FrontFrontLeft, FFL },             // Front Front Left 正面-正面-左
		};

		/// <summary>
		/// Subset used by AngleToFourDirection; with four entries each window reaches 45 degrees
		/// either side of its center.
		/// </summary>
		static Dictionary<Directions, float> fourDirectionAngleDic_ = new Dictionary<Directions, float>()
		{
			{Directions.Front, F},// Front 正面
			{Directions.Right, R},// Right 右
			{Directions.Back, B},// Back 後
			{Directions.Left, L},// Left 左
		};

		/// <summary>
		/// Subset used by AngleToEightDirection; with eight entries each window reaches 22.5
		/// degrees either side of its center.
		/// </summary>
		static Dictionary<Directions, float> eightDirectionAngleDic_ = new Dictionary<Directions, float>()
		{
			{Directions.Front, F},// Front 正面
			{Directions.FrontRight, FR},// Front Right 正面-右
			{Directions.Right, R},// Right 右
			{Directions.BackRight, BR},// Back Right 後-右
			{Directions.Back, B},// Back 後
			{Directions.BackLeft, BL},// Back Left 後-左
			{Directions.Left, L},// Left 左
			{Directions.FrontLeft, FL},// Front Left 正面-左
		};

        /// <summary>
        /// Shared buffer that PadToDirection(float, float) overwrites on each call instead of
        /// creating a new vector.
        /// </summary>
        private static QuabetroVector2 tempVector2_ = new QuabetroVector2();


		/// <summary>
		/// True only for the sixteen values that have an angle entry, so Center gives false.
		/// </summary>
		public static bool IsSixteenDirection(Directions target)
		{
			return allDirectionAngleDic_.ContainsKey(target);
		}

		/// <summary>
		/// Tests with Enum.HasFlag, so a value counts as front when it contains any of the five
		/// directions from FrontLeft through FrontRight.
		/// </summary>
		public static bool IsFront(Directions direction)
		{
			return direction.HasFlag(Directions.Front) ||
				direction.HasFlag(Directions.FrontFrontRight) ||
				direction.HasFlag(Directions.FrontRight) ||
				direction.HasFlag(Directions.FrontFrontLeft) ||
				direction.HasFlag(Directions.FrontLeft);
		}
		
		/// <summary>
		/// Returns the sixteen-way direction whose window of plus or minus UnitDegree holds the
		/// angle; for example 30 lies in FrontFrontRight's window, from 11.25 up to but not
		/// including 33.75. Windows are half-open, so an edge such as 11.25 goes to the window
		/// above it, and Center is returned only when no window matches.
		/// </summary>
		public static Directions AngleToDirection(float degree)
		{
			foreach (KeyValuePair<Directions, float> pair in allDirectionAngleDic_)
			{
				Directions direction = pair.Key;
				if (isInDirectionRange(direction, degree))
				{
					return direction;
				}
			}

			return Directions.Center;
		}

		// 16方向から、指定した方向の位置に対して対象の位置が対象内にあるか。
		static bool isInDirectionRange(Directions direction, float degree)
		{
			float angle = allDirectionAngleDic_[direction];
			return IsInAngleRange(degree, angle, UnitDegree);
		}

		/// <summary>
		/// Checks whether targetDegree lies within range degrees of criterionDegree, counting the
		/// lower edge and not the upper one; all angles are normalized first so that signed and
		/// unsigned forms can be compared.
		/// </summary>
		public static bool IsInAngleRange(float targetDegree, float criterionDegree, float range)
		{
			targetDegree = QuabetroAngleCalculator.ToOnlyPlusAngleRange(targetDegree);

			// max holds the lower edge (criterion minus range) and min holds the upper edge
			// (criterion plus range).
			var max = QuabetroAngleCalculator.ToOnlyPlusAngleRange(criterionDegree - range);
			var min = QuabetroAngleCalculator.ToOnlyPlusAngleRange(criterionDegree + range);

			// 範囲の両端の角度をもとに、対象が枠内にあるのかどうかをチェック。周回まわっているときがあるのでif文で処理を分ける。
			if (max < min)
			{
				// Ordinary case: for criterion 90 and range 11.25 the edges are 78.75 and 101.25,
				// so 78.75 matches and 101.25 does not.
				return targetDegree < min && targetDegree >= max;
			}
			else
			{
				// When the normalized lower edge is not below the upper edge, the window crosses
				// zero, as for Front (criterion 0), so a match lies either at or above the lower
				// edge or below the upper edge.
				return targetDegree >= max || targetDegree < min;
			}
		}

		/// <summary>
		/// Half the width of one sector: 4 entries give 45, 8 give 22.5 and 16 give 11.25, so
		/// neighbouring windows meet without gaps.
		/// </summary>
		static float getDirectionAngleOffset(int directionCount)
		{
			return 360f / (directionCount * 2);
		}

		/// <summary>
		/// Runs the same window search as AngleToDirection over any table, taking the half-width
		/// from the entry count; the table's angles need even spacing for the windows to cover the
		/// circle.
		/// </summary>
		public static Directions AngleToDirectionByDictionary(float degree, Dictionary<Directions, float> dic)
		{
			var offsetDegree = getDirectionAngleOffset(dic.Count);
			foreach (KeyValuePair<Directions, float> pair in dic)
			{
				if (IsInAngleRange(degree, pair.Value, offsetDegree))
				{
					return pair.Key;
				}
			}

			return Directions.Center;
		}

		//utilityとして存在する関数。
		public static Directions AngleToFourDirection(float degree)
		{
			return AngleToDirectionByDictionary(degree, fourDirectionAngleDic_);
		}

		public static Directions AngleToEightDirection(float degree)
		{
			return AngleToDirectionByDictionary(degree, eightDirectionAngleDic_);
		}

		public static Directions AngleToSixteenDirection(float degree)
		{
			// Uses the same table and the same 11.25 half-width as AngleToDirection, so both
			// return the same result for any angle.
			return AngleToDirectionByDictionary(degree, allDirectionAngleDic_);
		}
		
		/// <summary>
		/// Splits on the sign of the direction's angle: FrontFrontRight (22.5) gives Right, while
		/// Front (0) and Back (-180) both give Left. Values outside the sixteen throw through
		/// DirectionToAngle.
		/// </summary>
		public static Directions DirectionToLeftRight(Directions oriDirection)
		{
			float angle = DirectionToAngle(oriDirection);

			return angle > 0 ? Directions.Right : Directions.Left;
		}

		/// <summary>
		/// Throws InvalidOperationException, rather than returning a default, for Center or any
		/// value missing from the sixteen-entry table.
		/// </summary>
		public static float DirectionToAngle(Directions direction)
		{
			if (!allDirectionAngleDic_.ContainsKey(direction))
			{
				throw new InvalidOperationException($"16方向ではない。{direction}");
			}

			return allDirectionAngleDic_[direction];
		}

		public static QuabetroVector3 GetVector3ByRotateDirection(IReadOnlyQuabetroVector3 forward, Directions direction)
		{
			return GetVector3ByRotateDirection(forward, direction, QuabetroVector3.Up);
		}

		/// <summary>
		/// Rotates forward by the direction's angle about normalVector. An unknown direction
		/// returns a zero vector instead of throwing, and because of that check the
		/// DirectionToAngle call below cannot throw.
		/// </summary>
		public static QuabetroVector3 GetVector3ByRotateDirection(IReadOnlyQuabetroVector3 forward, Directions direction, IReadOnlyQuabetroVector3 normalVector)
		{
			if (!allDirectionAngleDic_.ContainsKey(direction))
			{
				return QuabetroVector3.Zero;
			}

			var directionAngle = DirectionToAngle(direction);
			return QuabetroAngleCalculator.Rotate(forward, directionAngle, normalVector);
		}

		/// <summary>
		/// Builds the vector from self to target and classifies it in sixteen directions relative
		/// to selfForward.
		/// </summary>
		public static Directions GetDirection(IReadOnlyQuabetroVector3 selfPosition, IReadOnlyQuabetroVector3 selfForward, IReadOnlyQuabetroVector3 targetPosition)
		{
			var selfToTarget = targetPosition - selfPosition;
			return GetDirection(selfForward, selfToTarget);
		}

		/// <summary>
		/// forwardから見てselfToTargetがどこの方向を差しているか。
		/// </summary>
		public static Directions GetDirection(IReadOnlyQuabetroVector3 selfForward, IReadOnlyQuabetroVector3 selfToTarget)
		{
			var angle = QuabetroAngleCalculator.SignedAngle(selfForward, selfToTarget, true);
			return AngleToDirection(angle);
		}

		public static Directions GetFourDirection(IReadOnlyQuabetroVector3 selfPosition, IReadOnlyQuabetroVector3 selfForward, IReadOnlyQuabetroVector3 targetPosition)
		{
			var selfToTarget = targetPosition - selfPosition;
			var angle = QuabetroAngleCalculator.SignedAngle(selfForward, selfToTarget, true);
			return AngleToFourDirection(angle);
		}

		public static Directions GetFourDirection(IReadOnlyQuabetroVector3 from, IReadOnlyQuabetroVector3 to)
		{
			var angle = QuabetroAngleCalculator.SignedAngle(from, to, true);
			return AngleToFourDirection(angle);
		}

		public static Directions GetSixteenDirection(IReadOnlyQuabetroVector3 from, IReadOnlyQuabetroVector3 to)
		{
			var angle = QuabetroAngleCalculator.SignedAngle(from, to, true);
			return AngleToSixteenDirection(angle);
		}

		public static Directions GetEightDirection(IReadOnlyQuabetroVector3 selfPosition, IReadOnlyQuabetroVector3 selfForward, IReadOnlyQuabetroVector3 targetPosition)
		{
			var selfToTarget = targetPosition - selfPosition;
			var angle = QuabetroAngleCalculator.SignedAngle(selfForward, selfToTarget, true);
			return AngleToEightDirection(angle);
		}

		/// <summary>
		/// Returns an unsigned angle, so targets at the same offset to the left and to the right
		/// give the same value; GetSignedAngle keeps the side.
		/// </summary>
		public static float GetAngle(IReadOnlyQuabetroVector3 selfPosition, IReadOnlyQuabetroVector3 selfForward, IReadOnlyQuabetroVector3 targetPosition)
		{
			var selfToTarget = targetPosition - selfPosition;
			return QuabetroAngleCalculator.Angle(selfForward, selfToTarget);
		}
		
		public static float GetSignedAngle(IReadOnlyQuabetroVector3 selfPosition, IReadOnlyQuabetroVector3 selfForward, IReadOnlyQuabetroVector3 targetPosition)
		{
			var selfToTarget = targetPosition - selfPosition;
			return QuabetroAngleCalculator.SignedAngle(selfForward, selfToTarget, true);
		}

		/// <summary>
		/// Returns Center for a zero stick vector, whose angle has no meaning, before measuring the
		/// angle from the up vector.
		/// </summary>
		public static Directions PadToDirection(QuabetroVector2 vector)
		{
			//スティックが中央のときを処理
			if (vector.Equals(QuabetroVector2.Zero))
				return Directions.Center;

			float totalAxis = QuabetroAngleCalculator.SignedAngle(QuabetroVector2.Up, vector);
			return AngleToDirection(totalAxis);
		}

		public static Directions PadToDirection(float x, float y)
		{
			// Overwrites tempVector2_, so after the call the shared buffer holds the last stick
			// input.
			tempVector2_.X = x;
			tempVector2_.Y = y;
			//スティックが中央のときを処理
			if (tempVector2_.Equals(QuabetroVector2.Zero))
				return Directions.Center;

			float totalAxis = QuabetroAngleCalculator.SignedAngle(QuabetroVector2.Up, tempVector2_);
			return AngleToDirection(totalAxis);
		}

		public static Directions GetOppositeDirection(Directions oriDirection)
		{
			// Subtracts 180, normalizes and reclassifies: Right (90) becomes -90, which is Left,
			// and Front (0) becomes -180, which is Back.
			var angle = DirectionToAngle(oriDirection);
			var targetAngle = angle - 180;
			targetAngle = QuabetroAngleCalculator.toDefaultAngleRange(targetAngle);
			return AngleToDirection(targetAngle);
		}
	}
}
