/// <summary>
/// 心NPCのシーン上に置かれたマップオブジェクトの描画を行うクラス。
/// 当クラスは MapObjectGeneratorAdmin.cs で実行管理を行っています。
/// </summary>
interface IMapObjectGenerator
{
    /// <summary>
    /// 必要なオブジェクトを生成する。
    /// </summary>
    void GenerateObjects();
}
