/*
 * On Start, attaches handlers to Megacool's share-opened events that only log when a received or
 * sent share leads to a first session, then starts the Megacool SDK.
 */
using UnityEngine;

public class Megacool_Share : Singleton<Megacool_Share>
{
	void Start () {
        Megacool.OnReceivedShareOpened += (MegacoolEvent megacoolEvent) => {

            if (megacoolEvent.FirstSession == true) {
                Debug.Log("This device installed the app.");
            }
        };

        Megacool.OnSentShareOpened += (MegacoolEvent megacoolEvent) => {
            if (megacoolEvent.FirstSession == true) {
                Debug.Log("Your friend installed the app. Here's your reward!");
            }
        };

        Megacool.Instance.Start();
    }

	void Update () {

	}
}
