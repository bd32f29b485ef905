/*
 * Fires once, when a collider whose tag is in triggerValidTagList enters the trigger. It sends
 * triggerMessage with triggerId to targetObject through SendMessage, then activates each object in
 * obj2Activate and deactivates each object in obj2Deactivate.
 */
using System.Collections.Generic;
using UnityEngine;

public class EventTrigger : MonoBehaviour {
	public GameObject targetObject;
	public string triggerMessage;
	public int triggerId;
	public bool triggerActivated;
	public List<string> triggerValidTagList;
	public GameObject[] obj2Activate;
	public GameObject[] obj2Deactivate;

	void Start () {
		
	}

	void OnTriggerEnter(Collider other) {
		// triggerActivated is never cleared here, so every later entry does nothing.
		if (!triggerActivated) {
			if (triggerValidTagList.Contains(other.gameObject.tag)) {
				triggerActivated = true;
				// The message is skipped when no target is set or the message is empty, but the
				// object lists are processed either way.
				if (targetObject && triggerMessage != string.Empty) {
					targetObject.SendMessage (triggerMessage, triggerId);
				}
				for (int i = 0; i < obj2Activate.Length; i++) {
					obj2Activate [i].SetActive (true);
				}
				for (int j = 0; j < obj2Deactivate.Length; j++) {
					obj2Deactivate [j].SetActive (false);
				}
			}
		}
	}

}
