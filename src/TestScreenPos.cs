using UnityEngine;

/// <summary>
/// Places five markers at the screen centre and corners just in front of the camera, every frame.
/// </summary>
public class TestScreenPos : MonoBehaviour
{
    // 指定する親オブジェクト 
    [SerializeField]
    private GameObject[] markObject;

    void Awake()
    {
        // DontDestroy 消したいなら消してください
        // パフォーマンスにあまり影響を与えない
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// markObject must hold at least five entries, in the order centre, bottom left, top left,
    /// bottom right, top right.
    /// </summary>
    void Update()
    {
        // とりあえずカメラが存在するか
        if (Camera.main)
        {

            // カメラのnearClipPlane を取得して + 1.0f
            // +1.0f は カメラのすぐそばでやらないと Unity が吹っ飛ぶから
            // ほどほどにする
            float nearClipPlane = Camera.main.nearClipPlane + 1.0f;

            // Screen.width - 1 しないと
            // 画面から消えてしまうときがある
            float screenWidth = Screen.width - 1.0f;

            // Screen.height - 1 しないと
            // 画面から消えてしまうときがある
            float screenHeight = Screen.height - 1.0f;


            // カメラ中心
            // Screen.width * 0.5f = X スクリーン座標中心
            // Screen.height * 0.5f = Y スクリーン座標中心
            // nearClipPlane = カメラからの距離
            markObject[0].transform.position = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, nearClipPlane));

            // カメラ左下
            markObject[1].transform.position = Camera.main.ScreenToWorldPoint(new Vector3(0.0f, 0.0f, nearClipPlane));

            // カメラ左上
            markObject[2].transform.position = Camera.main.ScreenToWorldPoint(new Vector3(0.0f, screenHeight, nearClipPlane));

            // カメラ右下
            markObject[3].transform.position = Camera.main.ScreenToWorldPoint(new Vector3(screenWidth, 0.0f, nearClipPlane));

            // カメラ右上
            markObject[4].transform.position = Camera.main.ScreenToWorldPoint(new Vector3(screenWidth, screenHeight, nearClipPlane));
        }
    }
}
