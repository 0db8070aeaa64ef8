using UnityEngine;

public class Share : MonoBehaviour 
{
	public Share()
	{
	}

    public static void share(string text, string img_path)
    {
#if UNITY_ANDROID
        AndroidJavaClass cls = new AndroidJavaClass("com.calmevia.tool.UnityAndroidTool");
        cls.CallStatic("share", new object[] { "share", string.Empty, text, img_path });
#endif
    }

}
