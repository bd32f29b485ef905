/*
 * Shows credit pages in a TextMeshPro text: Start sets the title page, and each nextCredit call
 * advances a counter and shows the next of pages 1 to 5.
 */
using TMPro;
using UnityEngine;

public class Credits : MonoBehaviour {
	public TMP_Text creditText;
	private int creditCounter = 0;
	
	void Start () {
		creditText.text = "Salad Hunt\n\nBy Greenleaf Games";
	}

	private void nextCredit() {
		creditCounter += 1;
		// After page 5 the counter reaches 6 and hits default, which shows the title again and
		// resets the counter to 0, so the next call shows page 1.
		switch(creditCounter) {
			case 1:
				creditText.text = "--Design--\nAlex Marsh\n\n--Programming--\nJordan Vale";
				break;
			case 2:
				creditText.text = "--Concept Art--\nRobin Hale\n\n--Localization--\nCasey Moor";
				break;
			case 3:
				creditText.text = "--3D Art--\nDana Frost\nMorgan Pike\nTaylor Reed";
				break;
			case 4:
				creditText.text = "--Music--\nBluenote Kid\nQuiet Harbor\nSample Tone Audio";
				break;
			case 5:
				creditText.text = "--Special Thanks--\nJamie Stone\nRiley Brook";
				break;
			default:
				creditText.text = "Salad Hunt\n\nBy Greenleaf Games";
				creditCounter = 0;
				break;
		}
	}
}
