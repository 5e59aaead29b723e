/*
 * Every frame, shows the "dot" child with the text "!" while current_crystal is at least 3, and
 * hides it otherwise.
 */
using UnityEngine;

public class day_button : MonoBehaviour
{
    private game_data _gamedata;
    private Transform dot;
    // Use this for initialization
    void Start()
    {
        _gamedata = game_data.Instance();
        dot = transform.FindChild("dot");
    }

    // Update is called once per frame
    void Update()
    {
        if (_gamedata.plr_data.current_crystal >= 3)
        {
            dot.gameObject.SetActive(true);
            dot.transform.FindChild("txt").gameObject.GetComponent<UnityEngine.UI.Text>().text = "!";
        }
        else
        {
            dot.gameObject.SetActive(false);
        }
    }
}
