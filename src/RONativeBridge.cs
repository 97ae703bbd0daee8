/*
 * A PersistentSingleton whose CallFromUnity ignores both arguments and returns the same fixed
 * string "cn" in the editor and on devices.
 */
using UnityEngine;

public class RONativeBridge : PersistentSingleton<RONativeBridge>
{
    private static AndroidJavaObject _uniRateInterface;

    public RONativeBridge()
	{
	}

	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{

	}

    public string CallFromUnity(string function, string param = "")
    {
        if (Application.isEditor)
        {
            return "cn";
        }
        else
        {
            return "cn";
        }
    }
}
