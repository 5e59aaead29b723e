/*
 * Runs a daily reward screen. Awake caches the canvases, the countdown text and the children named
 * "day_", and Update redraws them every frame from plr_data: it highlights one entry and counts
 * down to the next unlock time. The deploy button calls button_click, which pays a coin prize on
 * early days or grants one unowned card on later days. It then marks the daily as deployed, saves
 * both data stores and can schedule an Android notification for the remaining countdown. start
 * caches panel_container, so it must run before a deploy click on a coin day.
 */
using UnityEngine;

public class daily : MonoBehaviour
{
    private Canvas canvas_back;
    private Canvas canvas_days;

    private Transform[] days;
    private Transform[] pieces;

    /// <summary>
    /// Coin prize indexed by current_day; button_click reads it only while current_day is 3 or
    /// less, so indices 0 to 3 are the ones paid.
    /// </summary>
    private int[] day_prizes;

    private Transform last;

    private Transform time_left;
    private UnityEngine.UI.Text time_left_text;

    private game_data _gamedata;
    private runner _game;
    System.TimeSpan difference;

    // Use this for initialization
    void Awake()
    {
        _gamedata = game_data.Instance();
        _game = GameObject.Find("game").GetComponent<runner>();

        // Six slots are allocated but only five are assigned; unassigned slots keep the int
        // default of 0.
        day_prizes = new int[6];
        day_prizes[0] = 500;
        day_prizes[1] = 750;
        day_prizes[2] = 1000;
        day_prizes[3] = 1500;
        day_prizes[4] = 0;

        canvas_back = transform.FindChild("canvas_back").gameObject.GetComponent<Canvas>();
        canvas_days = transform.FindChild("canvas_days").gameObject.GetComponent<Canvas>();

        last = canvas_days.transform.FindChild("last");

        time_left = canvas_days.transform.FindChild("time_left");
        time_left_text = time_left.transform.FindChild("txt").gameObject.GetComponent<UnityEngine.UI.Text>();

        // Holds the day entries in sibling order; Update indexes exactly five of them.
        days = new Transform[5];

        int p = 0;

        // Scans once here, before Update starts reparenting these entries, so the order matches
        // the original sibling order.
        for (int i = 0; i < canvas_days.transform.childCount; i++)
        {
            if (canvas_days.transform.GetChild(i).name.Contains("day_"))
            {
                days[p++] = canvas_days.transform.GetChild(i);
            }
        }
    }

    private Transform panel_container;
    private arthur_shop_items shop_items;

    public void start()
    {
        panel_container = canvas_days.transform.FindChild("panel_container");
        panel_container.gameObject.SetActive(false);

        transform.FindChild("Camera").transform.FindChild("crystals").gameObject.GetComponent<hud_crystals>().enter();
    }

    void Update()
    {
        System.DateTime first_date = _gamedata.get_first_date();
        System.DateTime now = System.DateTime.Now;

        // Builds the next date at the clock time of the first recorded date, so the daily unlock
        // recurs at that time of day. Example: first date 09:30:00, now 14:00:00 gives a target of
        // tomorrow 09:30:00 and a countdown of 19:30:00; now 08:00:00 gives today 09:30:00.
        System.DateTime next_unlock = new System.DateTime(now.Year, now.Month, now.Day, first_date.Hour, first_date.Minute, first_date.Second);
        // When now equals the target exactly, the target moves a full day ahead.
        if (next_unlock <= now)
            next_unlock = next_unlock.AddDays(1);

        // Three display states: the deploy button when current_crystal is at least 3 and nothing
        // is deployed yet, a red countdown after deploying, and a white countdown otherwise.
        if (_gamedata.plr_data.current_crystal >= 3 && _gamedata.plr_data.deployed_daily == 0)
        {
            time_left_text.gameObject.SetActive(false);
            time_left.transform.FindChild("btn_deploy").gameObject.SetActive(true);
        }
        else if (_gamedata.plr_data.deployed_daily != 0)
        {
            time_left_text.color = new Color(1, 0, 0, 1);
            time_left_text.gameObject.SetActive(true);
            time_left.transform.FindChild("btn_deploy").gameObject.SetActive(false);
        }
        else
        {
            time_left_text.gameObject.SetActive(true);
            time_left_text.color = new Color(1, 1, 1, 1);
            time_left.transform.FindChild("btn_deploy").gameObject.SetActive(false);
        }

        // After deploying, the highlighted entry is one past current_day; for example, current_day
        // 2 with deployed_daily set highlights entry 3 and greys entries 0 to 2.
        int d = this._gamedata.plr_data.deployed_daily > 0 ? 1 : 0;

        for (int i = 0; i < 5; i++)
        {
            // Alpha factor: 1 for the highlighted and earlier entries, 0.25 for later ones.
            float f = 1;

            if (i > this._gamedata.plr_data.current_day + d)
            {
                f /= 4;
            }

            if (i == this._gamedata.plr_data.current_day + d)
            {
                // Every frame the highlighted entry is enlarged and moved under "last", and every
                // other entry goes back under canvas_days as first sibling.
                days[i].transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
                days[i].transform.SetParent(last.transform);
                if (this._gamedata.plr_data.current_crystal >= 3)
                {
                    // Spins at 15 degrees per second of real time since startup, so it keeps
                    // turning regardless of the time scale.
                    days[i].FindChild("halo").transform.localRotation = Quaternion.Euler(0, 0, Time.realtimeSinceStartup * 15f);
                    days[i].FindChild("halo").gameObject.GetComponent<UnityEngine.UI.Image>().enabled = true;
                }
                else
                {
                    days[i].FindChild("halo").gameObject.GetComponent<UnityEngine.UI.Image>().enabled = false;
                }
            }
            else
            {
                days[i].transform.localScale = new Vector3(1, 1, 1);
                days[i].transform.SetParent(canvas_days.transform);
                days[i].transform.SetAsFirstSibling();
                days[i].FindChild("halo").gameObject.GetComponent<UnityEngine.UI.Image>().enabled = false;
            }

            days[i].gameObject.GetComponent<UnityEngine.UI.Image>().color = new Color(0, 0, 0, f / 2);
            Color x = new Color(0.75f, 0.75f, 0.5f, f);
            // The day_s colour is yellowish at full alpha when highlighted, and half alpha once
            // deployed. Later entries are white at 0.125 alpha, because f is 0.25 and it is halved
            // again. Earlier entries are grey at full alpha.
            if (i == this._gamedata.plr_data.current_day + d && this._gamedata.plr_data.deployed_daily != 0)
            {
                x = new Color(0.75f, 0.75f, 0.5f, f / 2);
            }

            if (i > this._gamedata.plr_data.current_day + d)
            {
                x = new Color(1, 1, 1, f / 2);
            }
            else if (i < this._gamedata.plr_data.current_day + d)
            {
                x = new Color(0.5f, 0.5f, 0.5f, f);
            }
            days[i].FindChild("day_s").gameObject.GetComponent<UnityEngine.UI.Image>().color = x;
        }

        difference = next_unlock - now;
        // Parts are not zero-padded and Days are dropped, so 19 h 5 min 3 s shows as 19:5:3.
        time_left_text.text = difference.Hours.ToString() + ":" + difference.Minutes.ToString() + ":" + difference.Seconds.ToString();
    }

    public void button_click(int[] fn)
    {
        // Clicks are ignored while fade_white is positive.
        if (this._gamedata.fade_white > 0)
            return;

        // fn[0] selects the action; only 1 (deploy) is handled, and other values do nothing.
        switch (fn[0])
        {
            case 1: //deploy
                Debug.Log("deploy daily");
                if (_gamedata.plr_data.current_day <= 3)
                {
                    panel_container.gameObject.SetActive(true);
                    int coins = 0;
                    {
                        coins = this._gamedata.plr_data.coins;
                        panel_container.gameObject.GetComponent<hud_generic>().reset(0.5f);
                        panel_container.gameObject.GetComponent<hud_generic>().auto_close_time = 2.5f;
                        // The panel animates from the current coins to coins plus the prize, read
                        // before earn_coins adds it; day 2 with 1200 coins counts from 1200 to
                        // 2200.
                        panel_container.gameObject.GetComponent<hud_generic>().value = coins;
                        panel_container.gameObject.GetComponent<hud_generic>().dest = coins + day_prizes[_gamedata.plr_data.current_day];

                        _game.ok_crystal();

                       this._gamedata.earn_coins(day_prizes[_gamedata.plr_data.current_day]);
                    }
                }
                else
                {
                    shop_items = _game.get_parms().gameObject.GetComponent<arthur_shop_items>();
                    // Picks a random start in 0 to 99 wrapped to the card count, then walks
                    // forward cyclically and obtains the first unowned card. With 7 cards and 45,
                    // it checks 3, 4, 5, 6, 0, 1, 2. If every card is owned, none is granted, but
                    // current_daily still increases.
                    int d = Mathf.FloorToInt(Random.value * 100);
                    d %= shop_items.cards.Length;
                    for (int i = 0; i < shop_items.cards.Length; i++)
                    {
                        int j = (i + d) % shop_items.cards.Length;
                        if (!_gamedata.plr_data.check_card_owned(j))
                        {
                            _gamedata.plr_data.obtain_card(j);
                            break;
                        }
                    }
                    _gamedata.plr_data.current_daily++;
                    _game.update_shop_items();
                }
                // Set in both branches, so Update switches to the red countdown and shifts the
                // highlight.
                _gamedata.plr_data.deployed_daily = 1;
                _gamedata.plr_data.save();
                _gamedata.save();

                if (_gamedata.notifies != 0)
                {

                    // The delay comes from the countdown of the last Update, converted to seconds;
                    // 19:30:00 gives 70200.
                    int notificationId = SA_Singleton<AndroidNotificationManager>.instance.ScheduleLocalNotification("Hello", "A new Daily Challenge is available", difference.Seconds + difference.Minutes * 60 + difference.Hours * 3600);
                }
                break;
        }
    }
}
