/*
 * Labels level buttons at start. Each child Button that has a LoadLevel below it gets the text
 * "Level" plus a number and the same number as its LevelInt. Numbering starts at 2 and follows
 * hierarchy order, and buttons without LoadLevel are skipped without using a number, so the first
 * three matching buttons become Level2, Level3 and Level4.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;



public class SelectLevel : MonoBehaviour {

	public void Start()
    {
        Buttons = GetComponentsInChildren<Button>().Select(x => x.gameObject).ToArray();
        string word = "Level";
        int level = 2;
        foreach (var button in Buttons)
        {
            var loadLevel = button.GetComponentInChildren<LoadLevel>();
            if(loadLevel != null)
            {
                button.GetComponentInChildren<Text>().text = word + level;
                loadLevel.LevelInt = level;
            level++;
               

            }

        }
    }
    string[] options;
    private GameObject[] Buttons;

   
}
