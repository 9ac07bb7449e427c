/*
 * Clamps and rounds numbers for game values: ceilings kept at 1 or more, floors kept at 0 or more,
 * percentages kept within 0 to 1, and non-positive values replaced by a default.
 */
using System;

namespace Game
{
    public class GameMath
    {
        //小数点値が0.05でも1が取得できる
        public static int CeilingToPositive( float val ) => ToPositiveOrOne( (int)Math.Ceiling( val ) );

        //小数点値が0.99でも0が取得できる
        public static int FloorToPositive( float val ) => ToPositive( (int)Math.Floor( val ) );

        public static int ToPositive( int val ) => Math.Max( val, 0 );
        public static int ToPositiveOrOne( int val ) => Math.Max( val, 1 );

        // intの値を割合(0～1)に変換
        public static float ConverToPercent( int val ) => Math.Min( ToPositive( val ), 100 ) / 100f;

        //値が0以下の場合はデフォルト値を返す
        public static float ValueOrDefault( float value, float defaultValue = 1 ) => value > 0 ?  value : defaultValue;
    }
}
