/*
 * Drives a scrolling world-map screen in two modes chosen by game_data.map_mode. In mode 0 the
 * player drags the map along its z axis and opens quest, area, play and route panels. In mode 1,
 * after a death, the character walks from its old checkpoint point towards a new one, may open a
 * door, shows a dialogue line and then the death canvas. Start caches UI children by name,
 * instantiates the map prefab and calls enter, which rebuilds the character, door, route overlay,
 * roam and quest buttons and computes the offsets and positions that Update animates and writes
 * into the map's local z each frame. button_click dispatches integer codes from UI buttons,
 * video_completed reacts to finished videos by context number, and shared progress lives in the
 * game_data singleton, saved through its save methods.
 */
using UnityEngine;
using UnityEngine.UI;
    
public class map : MonoBehaviour
{
    
    /// <summary>
    /// Converts click positions into world points for dragging, is handed to link_to_node for
    /// button placement, and is the parent of the change-path overlay.
    /// </summary>
    public Camera camera;
    
    public Sprite[] icons;
    
    /// <summary>
    /// Instantiated only in mode 1 and placed on the current area; Update moves and animates it
    /// only in that mode.
    /// </summary>
    public Transform prefab_door;
    /// <summary>
    /// Instantiated by enter as a child of the camera and kept hidden until randomize_route shows
    /// it.
    /// </summary>
    public Transform prefab_changepath;
    public Transform prefab_roam_button;
    public Transform prefab_quest_button;
    /// <summary>
    /// Instantiated once in Start; enter reads its areainfo children and Update writes the scroll
    /// offset into its local z.
    /// </summary>
    public Transform prefab_map;
    
    /// <summary>
    /// Scene quest objects, handed out in order to the current area's quest-named children, so it
    /// needs at least as many entries as that area has quest nodes.
    /// </summary>
    public Transform[] quests;
    
    /// <summary>
    /// Indexed by (int)QuestType, so the order must follow that enum.
    /// </summary>
    public Sprite[] quest_action_icn;
    /// <summary>
    /// Indexed by (int)QuestPrizeType, so the order must follow that enum.
    /// </summary>
    public Sprite[] quest_prize_icn;
    
    /// <summary>
    /// True while the route panel is open. It sends button_click only to the route codes, makes
    /// Update refresh the route buttons, and blocks map dragging.
    /// </summary>
    private bool route_ask = false;
    
    /// <summary>
    /// Makes the door animation play at most once per call to enter.
    /// </summary>
    private bool door_opened = false;
    
    private int mode = 0;
    
    /// <summary>
    /// z range read from the map's BoxCollider in enter; Update clamps offset to the negated range,
    /// from -limits.y to -limits.x.
    /// </summary>
    private Vector2 limits = new Vector2(0,1000);
    
    private Transform route_play_btn;
    
    private Transform route_buy_btn;
    
    /// <summary>
    /// Last quest shown in the quest panel; Update keeps its texts current and code 1000 copies it
    /// into _gamedata.quest before play starts.
    /// </summary>
    private quest_descriptor curr_quest = null;
    
    /// <summary>
    /// Seconds left to show the lives feedback; video context 2 sets it to 2 and Update counts it
    /// down and hides the feedback at zero.
    /// </summary>
    private float lives_feedback_time = 0.0f;
    
    /// <summary>
    /// Shown on the death map when no first checkpoint exists yet and the valid checkpoint offset
    /// is positive; while it is active button_click ignores all main codes except 101, 102 and 501.
    /// </summary>
    private Transform attention;
    
    /// <summary>
    /// Offered once per enter by code 99 when the player could still afford a checkpoint; while it
    /// is visible the main codes are ignored.
    /// </summary>
    private Transform reminder;
    
    private bool reminded = false;
    
    private video_jukebox jukebox;
    
    /// <summary>
    /// One-second delay after a mission gain; when it runs out, Update checks whether three
    /// missions raise the score multiplier.
    /// </summary>
    private float waitscoremulti_renew = 0;
    
    private Transform scoremulti_btn;
    private Transform scoremulti_panel;
    private Transform lives_feedback;
    private Transform play_panel_video_btn;
    private Transform play_panel;
    
    Transform quest_panel;
        
    private Transform area_panel;
        
    private Transform quest_description;
    private Transform area_description;
    private Transform quest_results;
    
    private Image quest_action_img;
    private Image quest_prize_img;
    private Image quest_res_action_img;
    private Image quest_res_prize_img;
    
    private Text quest_action_txt;
    private Text quest_prize_txt;
    private Text quest_res_action_txt;
    private Text quest_res_prize_txt;
    private Text quest_res_txt;
    
    private Vector3 new_position = Vector3.zero;
    
    private Vector3 old_position = Vector3.zero;
    
    private Vector3 door_position = Vector3.zero;
    
    /// <summary>
    /// -1 means no request. button_click stores a quest button code from 0 to 9, and the next
    /// LateUpdate fills and opens the quest panel, then sets it back to -1.
    /// </summary>
    private int book_open_quest = -1;
    
    /// <summary>
    /// Indexed by (int)QuestType when building the action line, so the order must follow that enum.
    /// </summary>
    private static string[] action_texts = {
        "Kill",
        "Dash",
        "Crash",
        "Collect",
        "Run"
    };
    
    private Transform button_continue;
    private Transform panel_coins;
    private Transform panel_coins_collected;
    private Transform buy_button;
    
    private runner _game;
    private Transform _map;
    private Transform plr_banner;
    private input input_class;
    private game_data _gamedata;
    
    private Transform canvas;
    private Transform canvas_death;
    private Transform canvas_distance;
    private Transform canvas_quests;
    /// <summary>
    /// Area chosen through code 20 and used by code 1001 as the new current area.
    /// </summary>
    private int new_area = 0;
    private Transform btn_tutorial;
    
    
    private Transform btn_play;
    private Transform btn_quit;
    
    Transform changepath;
    private Transform btn_route;
    private Transform route_panel;
    
    /// <summary>
    /// World point under the pointer when the current press began.
    /// </summary>
    private Vector3 drag_start = new Vector3 (0.0f, 0.0f, 0.0f);
    
    private float drag_time = 0.0f;
    
    /// <summary>
    /// Map offset at the moment of the press; the dragged distance is added to it.
    /// </summary>
    private float drag_offset_start = 0.0f;
    
    /// <summary>
    /// Total displacement since the press. After release it becomes the starting fling velocity.
    /// </summary>
    private float drag_speed = 0.0f;
    
    private float drgspd = 0.0f;
    
    /// <summary>
    /// Counts down from 1 to 0 over one second after release and eases the fling through a sine
    /// curve.
    /// </summary>
    private float drag_speed_decrease = 0.0f;
    
    private Transform chr;
    
    private Transform door;

	/// <summary>
	/// Death sequence timers run one after another in Update: hold, walk (at half speed, so two
	/// seconds), then wait before showing the death canvas.
	/// </summary>
	private float death_wait = 1.0f;

	private float death_run = 1.0f;
	
	private float death_wait_canvas = 1.0f;
	
	/// <summary>
	/// Short debounce after panels close; while positive, clicks and drags are ignored.
	/// </summary>
	private float inactive_time = 0.0f;
    
    /// <summary>
    /// Current map z offset written to the map each frame; target_offset is where dragging and
    /// flinging move it.
    /// </summary>
    private float offset = 0.0f;
    
    private float target_offset = 0.0f;
	
	/// <summary>
	/// Target offset at the moment of the press, used to measure drag_speed.
	/// </summary>
	private float initial_target_offset = 0.0f;

    /// <summary>
    /// Resting offset that keeps the character in view; the map drifts back to it after three idle
    /// seconds.
    /// </summary>
    private float initial_offset = 0.0f;
    
    /// <summary>
    /// Seconds without movement or a press, counted towards the three-second return.
    /// </summary>
    private float time_back = 0.0f;
    
    /// <summary>
    /// Velocity state that Mathf.SmoothDamp keeps between frames.
    /// </summary>
    private float offspd = 0.0f;
    
    private Vector2 swipe = new Vector2 (0, 0);
    
    private Vector2 prev_pos = new Vector2 (0, 0);
	
	private bool pressed = false;
	
	private bool swiped = false;

    private Transform current_area;
    
    private Transform start_point;
    
    private Transform end_point;
    
    /// <summary>
    /// areainfo children of the map, in child order; enter indexes this array by area number, so
    /// child order must follow area numbering.
    /// </summary>
    areainfo[] areas;
    
    /// <summary>
    /// Quest objects of the current area; the index is the quest id and the quest button code.
    /// </summary>
    private Transform[] current_area_quests;
    
    /// <summary>
    /// Fixed 128 slots indexed by area number, so area numbers must stay below 128.
    /// </summary>
    private Transform[] roam_buttons;
    
    /// <summary>
    /// Fixed 128 slots indexed by quest id within the current area.
    /// </summary>
    private Transform[] quest_buttons;

    void Start () 
    {
        // Every reference cached here is used unguarded by enter and Update, so Start must finish
        // before either of them uses these fields.
        _gamedata = game_data.Instance();
        _game = GameObject.Find("game").GetComponent<runner>();
        input_class = gameObject.GetComponent<input>();
        canvas = transform.FindChild("canvas");
        canvas_death = transform.FindChild("canvas_death");
        canvas_distance = transform.FindChild("canvas_distance");
        canvas_quests = transform.FindChild("canvas_quests");
        button_continue = canvas_death.transform.FindChild("btn_continue");
        panel_coins = canvas_death.transform.FindChild("panel_coins");
        panel_coins_collected = canvas_death.transform.FindChild("panel_coins_collected");
        buy_button = canvas_death.transform.FindChild("buy");
        attention = transform.FindChild("attention");
        reminder = transform.FindChild("reminder");
        // The map is spawned at x 800 and parented to this object; only its local z is changed
        // later.
        _map = (Transform) Instantiate (prefab_map, new Vector3 (800.0f, 0.0f, 0.0f), Quaternion.Euler (0, 0, 0));
        _map.transform.SetParent(transform);
        plr_banner = transform.FindChild("plr_banner");
        lives_feedback = canvas.FindChild("lives_feedback");
        lives_feedback.gameObject.SetActive(false);
        scoremulti_panel = canvas.FindChild("scoremulti_panel");
        
        jukebox = _game.get_jukebox();
        
        btn_route = canvas.transform.FindChild("btn_route");
        route_panel = canvas.transform.FindChild("route_panel");
        route_panel.gameObject.SetActive(false);
        // The route buttons sit under panel/description; Update toggles them while route_ask is
        // true.
        route_play_btn = route_panel.transform.FindChild("panel").transform.FindChild("description").transform.FindChild("play");
        route_buy_btn = route_panel.transform.FindChild("panel").transform.FindChild("description").transform.FindChild("buy");
        
        // *** PLAY PANEL ***
        play_panel = canvas.FindChild("play_panel");
        play_panel_video_btn = play_panel.transform.FindChild("description").transform.FindChild("video");
        // The video button starts dimmed and not working; Update enables it only while the jukebox
        // reports a video.
        play_panel_video_btn.gameObject.GetComponent<Image>().color = new Color(1,1,1,0.5f);
        play_panel_video_btn.gameObject.GetComponent<canvas_button>().working = false;
        play_panel.gameObject.SetActive(false);
        
        // *** QUEST PANEL ***
        quest_panel = canvas.FindChild("quest_panel");
        quest_panel.gameObject.SetActive(false);
        
        area_panel = canvas.FindChild("area_panel");
        area_panel.gameObject.SetActive(false);

        // *** QUEST NEW ***
        quest_description = quest_panel.FindChild("panel").FindChild("description");
        area_description = area_panel.FindChild("description");
        quest_results = quest_panel.FindChild("panel").FindChild("results");
        
        quest_action_img = quest_description.transform.FindChild("action").transform.FindChild("icn").gameObject.GetComponent<Image>();
        quest_prize_img = quest_description.transform.FindChild("prize").transform.FindChild("icn").gameObject.GetComponent<Image>();
        
        quest_action_txt = quest_description.transform.FindChild("action").gameObject.GetComponent<Text>();
        quest_prize_txt = quest_description.transform.FindChild("prize").gameObject.GetComponent<Text>();

        quest_res_action_img = quest_results.transform.FindChild("action").transform.FindChild("icn").gameObject.GetComponent<Image>();
        quest_res_prize_img = quest_results.transform.FindChild("prize").transform.FindChild("icn").gameObject.GetComponent<Image>();

        quest_res_action_txt = quest_results.transform.FindChild("action").gameObject.GetComponent<Text>();
        quest_res_prize_txt = quest_results.transform.FindChild("prize").gameObject.GetComponent<Text>();
        quest_res_txt = quest_results.transform.FindChild("txt").gameObject.GetComponent<Text>();
        
        btn_play = canvas.FindChild("btn_play");
        btn_quit = canvas.FindChild("btn_quit");
        
        btn_tutorial = canvas.FindChild("btn_tutorial");
        
        // Buttons are stored by area number or quest id, so those indexes must stay below 128.
        roam_buttons = new Transform[128];
        quest_buttons = new Transform[128];
        
        // Builds the first screen now that every cached reference exists.
        enter ();
        
    }
    
    /// <summary>
    /// Dims all three stars to half alpha, then lights one per completed mission. For example,
    /// quest_mission 2 lights star_0 and star_1. It shows the current and next multiplier, so
    /// multiplier 3 gives "x3" and "x4", and makes the panel visible.
    /// </summary>
    public void renew_scoremulti_panel(){
        scoremulti_panel.transform.FindChild("star_0").gameObject.GetComponent<Image>().color = new Color(1,1,1,0.5f);
        scoremulti_panel.transform.FindChild("star_1").gameObject.GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
        scoremulti_panel.transform.FindChild("star_2").gameObject.GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
        if(_gamedata.plr_data.quest_mission > 0) scoremulti_panel.transform.FindChild("star_0").gameObject.GetComponent<Image>().color = new Color(1, 1, 1, 1.0f);
        if(_gamedata.plr_data.quest_mission > 1) scoremulti_panel.transform.FindChild("star_1").gameObject.GetComponent<Image>().color = new Color(1, 1, 1, 1.0f);
        if(_gamedata.plr_data.quest_mission > 2) scoremulti_panel.transform.FindChild("star_2").gameObject.GetComponent<Image>().color = new Color(1, 1, 1, 1.0f);
        scoremulti_panel.transform.FindChild("from").gameObject.GetComponent<Text>().text = "x"+_gamedata.plr_data.current_score_multiplier;
        scoremulti_panel.transform.FindChild("to").gameObject.GetComponent<Text>().text = "x"+(_gamedata.plr_data.current_score_multiplier+1);
        scoremulti_panel.gameObject.SetActive (true);
    }
    
    /// <summary>
    /// Clears the stored patterns, hides the route button, the map and the quest buttons, and shows
    /// the change-path overlay looping its idle clip. Code 4001 and video context 4 call it.
    /// </summary>
    public void randomize_route(){
        Debug.Log("Route randomized");
        btn_route.gameObject.SetActive(false);
        // Every entry gets 255, the same value code 1001 writes when it starts a roam.
        for (int i=0; i<_gamedata.plr_data.initial_patterns.Length; i++){
            _gamedata.plr_data.initial_patterns[i] = 255;
        }
        _map.gameObject.SetActive(false);
        canvas_quests.gameObject.SetActive(false);
        changepath.gameObject.SetActive(true);
        Animation changepath_animation = changepath.GetComponent<Animation>();
        if(changepath_animation != null){
            AnimationClip clip = changepath_animation.GetClip("idle");
            // The clip's own wrap mode is copied onto the Animation so the idle plays as authored.
            changepath_animation.Play(clip.name, PlayMode.StopAll);
            changepath_animation.wrapMode = clip.wrapMode;
        }
    }
    
    /// <summary>
    /// Rebuilds the whole screen for the current map_mode and player data. It can run repeatedly
    /// because it destroys the character, overlay, door and buttons it made before and creates new
    /// ones.
    /// </summary>
    public void enter () 
    {
        reminded = false;
        door_opened = false;
        // _gamedata is set only in Start, so a call before Start does nothing after resetting the
        // two flags.
        if(_gamedata == null) return;
        _gamedata.tutorial_play = false;
        // Mode 0 shows the map canvases. Mode 1 shows only the distance canvas with both
        // sub-panels hidden and restarts the three death timers at one second each, so Update
        // replays the sequence.
        switch(_gamedata.map_mode){
            case 0:
                canvas_death.gameObject.SetActive (false);
                canvas_distance.gameObject.SetActive (false);
                canvas.gameObject.SetActive (true);
                canvas_quests.gameObject.SetActive (true);
            break;
            case 1:
                canvas_distance.gameObject.SetActive (true);
                canvas_distance.transform.FindChild("panel_dst").gameObject.SetActive(false);
                canvas_distance.transform.FindChild("panel_com").gameObject.SetActive(false);
                canvas_death.gameObject.SetActive (false);
                canvas.gameObject.SetActive (false);
                canvas_quests.gameObject.SetActive (false);
                death_wait = 1.0f;
                death_run = 1.0f;
                death_wait_canvas = 1.0f;
            break;
        }
        attention.gameObject.SetActive(false);
        // The attention overlay appears only on the death map, before the first checkpoint, when
        // the valid checkpoint offset is positive.
        if(_gamedata.map_mode == 1 && !_gamedata.plr_data.first_checkpoint && _gamedata.valid_checkpoint_offset>0) attention.gameObject.SetActive(true);
        reminder.gameObject.SetActive(false);
        Debug.Log("MAP current player area "+_gamedata.plr_data.current_area+" offset "+_gamedata.plr_data.current_checkpoint_offset);
        
        // Looks up the selected character's definition, whose skins list supplies the model for
        // the current armour.
        arthur_character character = _game.get_parms().gameObject.GetComponent<arthur_shop_items>().characters[_gamedata.plr_data.current_character].gameObject.GetComponent<arthur_character>();
        
        if(chr != null){
            Destroy(chr.gameObject);
            chr = null;
        }
        // ROUTE
        route_ask = false;
        route_panel.gameObject.SetActive(false);
        btn_route.gameObject.SetActive(false);
        // The route button is offered only after the first checkpoint.
        if(_gamedata.plr_data.first_checkpoint) btn_route.gameObject.SetActive(true);
        
        if(changepath != null){
            Destroy(changepath.gameObject);
            changepath = null;
        }
        // The overlay copies the prefab's local transform after parenting, so it sits at the same
        // place relative to the camera each time.
        changepath = (Transform) Instantiate (prefab_changepath, new Vector3 (0.0f,0.0f,0.0f), new Quaternion (0, 0, 0, 1));
        changepath.SetParent (camera.transform);
        changepath.transform.localPosition = prefab_changepath.transform.localPosition;
        changepath.transform.localRotation = prefab_changepath.transform.localRotation;
        changepath.transform.localScale = prefab_changepath.transform.localScale;
        changepath.gameObject.SetActive(false);
        
        
        // The map figure has no shield or weapon, uses shop mode and starts in the waiting
        // animation.
        chr = (Transform) Instantiate (character.skins[_gamedata.plr_data.current_armour], new Vector3 (0.0f,0.0f,0.0f), Quaternion.Euler (0, 180, 0));
        chr.gameObject.GetComponent<arthur>().set_shield(-1);
        chr.gameObject.GetComponent<arthur>().set_weapon(-1);
        chr.gameObject.GetComponent<arthur>().set_shop(true);
        chr.gameObject.GetComponent<arthur>().set_init_anim("waiting");
        chr.name = "character";
        
        if(door != null){
            Destroy(door.gameObject);
            door = null;
        }
        if(_gamedata.map_mode == 1) door = (Transform) Instantiate (prefab_door, new Vector3 (0.0f,0.0f,0.0f), Quaternion.Euler (0, 180, 0));
        
        // Collects up to 256 areainfo children; children without the component are skipped and do
        // not take a slot.
        areas = new areainfo[256];
        int num_area_count = 0;
        for (int i = 0; i < _map.transform.childCount; ++i)
        {
            if(_map.transform.GetChild(i).gameObject.GetComponent<areainfo>())
                areas [num_area_count++] = _map.transform.GetChild(i).gameObject.GetComponent<areainfo>();
        }
        
        // Every child transform whose name contains "Wings" has its skinned mesh hidden on the map
        // figure.
        Transform[] toniAll = chr.GetComponentsInChildren<Transform>();
        foreach(Transform toni in toniAll)
        {
            if(toni.name.Contains("Wings")){
                toni.gameObject.GetComponent<SkinnedMeshRenderer>().enabled = false;
            }
        }
    
        _map.gameObject.SetActive (true);
        
        scoremulti_panel.gameObject.SetActive (true);
        scoremulti_panel.transform.FindChild("skip_short").gameObject.SetActive (true);
        
        renew_scoremulti_panel();
        
        
        // A play panel left open from before is closed and the main buttons are re-enabled, with
        // the 0.25 s debounce.
        if(play_panel.gameObject.activeSelf){
            Debug.Log ("play_panel quit");
            btn_tutorial.gameObject.GetComponent<canvas_button> ().working = true;
            btn_play.gameObject.GetComponent<canvas_button> ().working = true;
            btn_quit.gameObject.GetComponent<canvas_button> ().working = true;
            btn_route.gameObject.GetComponent<canvas_button> ().working = true;
            play_panel.gameObject.SetActive (false);
            quest_panel.gameObject.SetActive (false);
            area_panel.gameObject.SetActive (false);
            inactive_time = 0.25f;
        }        
        _gamedata.play_pressed=false;
        
        // Buttons from the previous enter are destroyed before new ones are made, so repeated
        // calls do not stack them.
        for(int h = 0; h < quest_buttons.Length; h++){
            if(  quest_buttons[h] != null ){
                Destroy( quest_buttons[h].gameObject );
                quest_buttons[h] = null;
            }
        }
        for(int i = 0; i < roam_buttons.Length; i++){
            if(  roam_buttons[i] != null ){
                Destroy( roam_buttons[i].gameObject );
                roam_buttons[i] = null;
            }
        }
        
        // Each completed, non-boss area other than the current one gets at most one roam button,
        // on its first child named with "roam"; the break stops at that child.
        for (int i = 0; i < _gamedata.get_num_areas(); i++)
        {
            areainfo area = areas[i];
            area_descriptor ad = null;
            if(area.area_prefab != null) ad = area.area_prefab.gameObject.GetComponent<area_descriptor>();
            if(ad != null && !ad.boss_area && i != _gamedata.plr_data.current_area){
                for (int j = 0; j < area.transform.childCount; ++j)
                {
                    if( _gamedata.plr_data.check_area_completed(i) && !ad.boss_area && area.transform.GetChild(j).gameObject.name.Contains("roam") ){
                        Transform roambutton = (Transform) Instantiate (prefab_roam_button, new Vector3 (0.0f,0.0f,0.0f), new Quaternion (0, 0, 0, 1));
                        Transform roampoint = area.transform.GetChild(j);
                        roam_buttons[i] = roambutton;
                        roambutton.SetParent (canvas_quests.transform);
                        roambutton.transform.localPosition = new Vector3(0,0,0);
                        roambutton.transform.localRotation = new Quaternion (0, 0, 0, 1);
                        roambutton.transform.localScale = new Vector3(1,1,1);
                        Canvas cv2 = canvas_quests.gameObject.GetComponent<Canvas> ();
                        link_to_node l2n = roambutton.gameObject.GetComponent<link_to_node> ();
                        // The 20 and area index passed here match button_click's case 20, which
                        // reads fn[1] as the area to describe.
                        l2n.pop (roampoint, camera, cv2, transform, 20, i, false);
                        break;
                    }
                }
            }
        }
        
        current_area = areas[_gamedata.plr_data.current_area].transform;
        
        if(current_area != null){
            chr.transform.SetParent (current_area);
            chr.transform.localPosition = new Vector3(0,0.75f,0);
            // Mode 0 gives no rotation and mode 1 turns the figure 180 degrees about y.
            chr.transform.localRotation = Quaternion.Euler(_gamedata.map_mode==0?0:0, _gamedata.map_mode==0?0:180, 0);
            chr.transform.localScale = new Vector3(2,2,2);
            if(_gamedata.map_mode == 1){
                door.transform.SetParent (current_area);
                door.transform.localPosition = new Vector3(0,0.75f,0);
                door.transform.localRotation = Quaternion.Euler(0, 0, 0);
                door.transform.localScale = new Vector3(1,1,1);
            }
            start_point = current_area.transform.FindChild("start");
            end_point = current_area.transform.FindChild("end");
            if(start_point == null || end_point == null){
                // Debug.Break pauses the editor when an area lacks its start or end child;
                // calc_points needs both.
                Debug.Break();
            }
            offset = target_offset = 0.0f;
            
            Vector3 v0 = start_point.position;
            Vector3 v1 = end_point.position;
            v0 -= _map.transform.position;
            v1 -= _map.transform.position;
            
            // Progress is checkpoint offset over total patterns, with at least 1 and clamped to
            // 0..1. For example, 5 of 20 gives 0.25, so the point a quarter of the way from start
            // to end is used.
            float cy = (int)_gamedata.plr_data.current_checkpoint_offset;
           
            if(cy <= 0) cy = 1;
            float ry = cy / (float)_gamedata.get_current_area().total_patterns;
            ry = Mathf.Clamp(ry, 0.0f, 1.0f);
            
            Vector3 vd = v1 - v0;
            vd *= ry;
            
            // The z of that point, measured from the map position, is negated and shifted by 2.5
            // so the map scrolls the character into view.
            initial_offset = -(v0.z + vd.z) + 2.5f;

            offset = target_offset = initial_offset;
            // The death map sits 0.75 further along for the current offset, the resting offset and
            // the target.
            if(_gamedata.map_mode == 1){
                offset -= 0.75f;
                initial_offset -= 0.75f;
                target_offset -= 0.75f;
            }
            
            chr.gameObject.GetComponent<Animator> ().Play ("waiting", -1, 0.0f);
            
            int num_quests = 0;
            for (int i = 0; i < current_area.transform.childCount; ++i)
            {
                if(current_area.transform.GetChild(i).gameObject.name.Contains("quest")) num_quests++;
            }
            
            // Quest buttons appear only after the tutorial and the first checkpoint, and only when
            // the area has quest-named children.
            if(_gamedata.tutorial_done && _gamedata.plr_data.first_checkpoint && num_quests > 0){
                current_area_quests = new Transform[num_quests];
                num_quests = 0;
                for (int l = 0; l < current_area.transform.childCount; ++l)
                {
                    
                    if(current_area.transform.GetChild(l).gameObject.name.Contains("quest")){
                        
                        // The n-th quest child gets quests[n] regardless of its own name, plus its
                        // multiplier step from player data and id n.
                        current_area_quests[num_quests] = quests[num_quests];
                        if(current_area_quests[num_quests].gameObject.GetComponent<sidequest>() != null) 
                        {
                            current_area_quests[num_quests].gameObject.GetComponent<sidequest>().quest.current_multiplier_step = _gamedata.plr_data.current_quest_multiplier[num_quests];
                            current_area_quests[num_quests].gameObject.GetComponent<sidequest>().quest.id = num_quests;
                        }
                        
                        Transform button = (Transform) Instantiate (prefab_quest_button, new Vector3 (0.0f, 0.0f, 0.0f), new Quaternion (0, 0, 0, 1));
                        button.SetParent (canvas_quests.transform);
                        button.transform.localPosition = new Vector3(0,0,0);
                        button.transform.localRotation = new Quaternion (0, 0, 0, 1);
                        button.transform.localScale = new Vector3(1,1,1);
                        
                        Canvas cv2 = canvas_quests.gameObject.GetComponent<Canvas> ();
                        link_to_node l2n = button.gameObject.GetComponent<link_to_node> ();
                        // The button code passed is the quest id, which button_click cases 0 to 9
                        // turn into book_open_quest.
                        l2n.pop (current_area.transform.GetChild(l), camera, cv2, transform, num_quests, 0, false);
                        quest_buttons[num_quests] = button;
                        num_quests++;
                    }
                }
                
            }
        }
        
        // A quest carried back from play switches the panel to its results view.
        if(_gamedata.quest != null){
            quest_description.gameObject.SetActive(false);
            quest_results.gameObject.SetActive(true);
            
            if(_gamedata.quest.type == QuestType.Run){
                // Run quests show distances with metre units; others show a plain count such as
                // "3/5".
                quest_res_action_txt.text = _gamedata.quest_count + "mt / " + _gamedata.quest.get_target() + "m";
            } else {
                quest_res_action_txt.text = _gamedata.quest_count + "/" + _gamedata.quest.get_target();
            }
            
            quest_res_prize_txt.text = (_gamedata.quest_count>=_gamedata.quest.get_target()?"Obtained":"To obtain") + _gamedata.quest.get_prize()+"x";
            quest_res_txt.text = _gamedata.quest_count>=_gamedata.quest.get_target() ? "DONE !" : "FAILED";
            quest_results.transform.FindChild("halo").gameObject.SetActive(_gamedata.quest_count>=_gamedata.quest.get_target()?true:false);
            Transform panel = quest_results.transform.FindChild("panel_container");
            // Success raises quest_mission up to 3 and starts the one-second wait after which
            // Update may raise the multiplier.
            if(_gamedata.quest_count>=_gamedata.quest.get_target()){
                if(_gamedata.plr_data.quest_mission<3){
                    _gamedata.plr_data.quest_mission++;
                    waitscoremulti_renew = 1.0f;
                }
                renew_scoremulti_panel();
                panel.gameObject.SetActive(true);
                panel.transform.FindChild("icn").gameObject.GetComponent<Image>().sprite = quest_prize_icn[(int)_gamedata.quest.prize_type];
                int coins = 0;
                switch(_gamedata.quest.prize_type){
                    // Each branch records the old count, then adds the prize to the matching
                    // stock.
                    case QuestPrizeType.Coins: coins = _gamedata.plr_data.coins; _gamedata.plr_data.coins += _gamedata.quest.prize_count; break;
                    case QuestPrizeType.Ammos: coins = _gamedata.plr_data.ammos; _gamedata.plr_data.ammos += _gamedata.quest.prize_count; break;
                    case QuestPrizeType.Potions: coins = _gamedata.plr_data.potions; _gamedata.plr_data.potions += _gamedata.quest.prize_count; break;
                    case QuestPrizeType.Shields: coins = _gamedata.plr_data.shields; _gamedata.plr_data.shields += _gamedata.quest.prize_count; break;
                    case QuestPrizeType.Wings: coins = _gamedata.plr_data.wings; _gamedata.plr_data.wings += _gamedata.quest.prize_count; break;
                }
                // The hud panel gets the old count as value and old plus prize as dest; 40 coins
                // with a prize of 10 gives 40 and 50.
                panel.gameObject.GetComponent<hud_generic>().reset(1.5f);
                panel.gameObject.GetComponent<hud_generic>().value = coins;
                panel.gameObject.GetComponent<hud_generic>().dest = coins + _gamedata.quest.prize_count;
                
                // The quest's multiplier step grows in player data and on its quest object; this
                // indexes current_area_quests by quest id, so that array must have been built
                // above.
                _gamedata.plr_data.current_quest_multiplier[_gamedata.quest.id]++;
                
                current_area_quests[_gamedata.quest.id].gameObject.GetComponent<sidequest>().quest.current_multiplier_step = _gamedata.plr_data.current_quest_multiplier[_gamedata.quest.id];
                
                // Both player data and game data are saved right after the reward.
                _gamedata.plr_data.save ();
                _gamedata.save();
                _game.play_sound (_game.sound_bonus, 1.0f);
            } else {
                panel.gameObject.SetActive(false);
            }
        }
        
        if(_gamedata.tutorial_done){
            btn_tutorial.gameObject.SetActive(true);   
        } else {
            btn_tutorial.gameObject.SetActive(false);   
        }
        
        limits = new Vector2(0,1000);
        BoxCollider bc = _map.gameObject.GetComponent<BoxCollider>();
        if(bc != null){
            // The scroll range is the collider's z center plus or minus its z extent; without a
            // collider it stays 0..1000.
            limits.x = bc.center.z - bc.extents.z;
            limits.y = bc.center.z + bc.extents.z;
        }
        
        calc_points();
    }
    
    /// <summary>
    /// Computes three local points on the start-to-end line from checkpoint progress: where the
    /// figure starts (old_position), where it walks to (new_position) and where the door stands
    /// (door_position). Update moves between them in mode 1.
    /// </summary>
    void calc_points(){
        
        Vector3 start = start_point.localPosition;
        Vector3 end = end_point.localPosition;
               
        float cy = (int)_gamedata.plr_data.current_checkpoint_offset;   
        // On the death map with a valid offset, the start point is moved back two patterns, with a
        // floor of 0.
        if(_gamedata.map_mode == 1 && _gamedata.valid_checkpoint_offset>0) cy -= 2;
        if(cy <= 0) cy = 0;
        float ry = cy / (float)_gamedata.get_current_area().total_patterns;
        ry = Mathf.Clamp(ry, 0.0f, 1.0f);
        
        Vector3 vd = end - start;
        vd *= ry;
        // Example with 20 patterns, checkpoint 8, valid offset 3, mode 1: cy is 6, so the point
        // sits at 0.3 of the line.
        old_position = new Vector3(start.x + vd.x, start.y + vd.y, start.z + vd.z) ;
        
        float cx = (int)_gamedata.plr_data.current_checkpoint_offset;
        cx += _gamedata.valid_checkpoint_offset;
        cx++;
        // Past the total, the count drops to total minus 1. With 20 patterns, 8 plus 3 plus 1
        // gives 12, which is 0.6; 21 would become 19, which is 0.95.
        if(cx > _gamedata.get_current_area().total_patterns) cx = _gamedata.get_current_area().total_patterns-1;
        float rx = cx / (float)_gamedata.get_current_area().total_patterns;
        rx = Mathf.Clamp(rx, 0.0f, 1.0f);
       
        vd = end - start;
        vd *= rx;
        new_position = new Vector3(start.x + vd.x, start.y + vd.y, start.z + vd.z) ;

        
        float cz = (int)_gamedata.plr_data.current_checkpoint_offset;
        cz += _gamedata.valid_checkpoint_offset;
        // Without a valid offset the door goes two patterns further. Checkpoint 8 with offset 0
        // gives 8 plus 2 plus 1, which is 11, or 0.55.
        if(_gamedata.valid_checkpoint_offset <= 0) cz += 2;
        cz += 1;
        if(cz > _gamedata.get_current_area().total_patterns) cz = _gamedata.get_current_area().total_patterns-1;
        float rz = cz / (float)_gamedata.get_current_area().total_patterns;
        rz = Mathf.Clamp(rz, 0.0f, 1.0f);
       
        vd = end - start;
        vd *= rz;
        door_position = new Vector3(start.x + vd.x, start.y + vd.y, start.z + vd.z) ;
    }
    
    /// <summary>
    /// Runs after the frame's input. When a quest button was pressed, it disables the main buttons,
    /// loads that quest into both the description and results icons, fills the texts, shows the
    /// panel with its animation restarted and clears the request.
    /// </summary>
    void LateUpdate(){
        if (book_open_quest > -1) {
            btn_tutorial.gameObject.GetComponent<canvas_button> ().working = false;
            btn_play.gameObject.GetComponent<canvas_button> ().working = false;
            btn_quit.gameObject.GetComponent<canvas_button> ().working = false;
            btn_route.gameObject.GetComponent<canvas_button> ().working = false;
            // Indexes the current area's quests by the button code, so the code must be below the
            // number of quests built in enter.
            quest_descriptor qd = current_area_quests[book_open_quest].gameObject.GetComponent<sidequest>().quest;
            curr_quest = qd;
            quest_action_img.sprite = quest_res_action_img.sprite = quest_action_icn[(int)qd.type];
            quest_prize_img.sprite = quest_res_prize_img.sprite = quest_prize_icn[(int)qd.prize_type];
            // A Kill quest with target 5 reads "Kill 5"; a Run quest with 300 reads "Run 300mt".
            quest_action_txt.text = action_texts[(int)qd.type] +" "+qd.get_target()+(qd.type==QuestType.Run?"mt":string.Empty);
            quest_prize_txt.text = "Obtain "+qd.get_prize()+"x";
            
            quest_description.gameObject.SetActive(true);
            quest_results.gameObject.SetActive(false);
            
            quest_panel.gameObject.SetActive (true);
            quest_panel.FindChild("panel").gameObject.GetComponent<my_animator>().reset_my_animator();
            book_open_quest = -1;
        }
    }
    
	// Update is called once per frame
	void Update () 
	{
        Vector2 click_pos = input_class.get_click_pos();
        
        // The click is projected at the map object's viewport depth, so drag distances are
        // measured in world units at that depth.
        Vector3 screenPos = camera.WorldToViewportPoint(transform.position);
        Vector3 click_world = camera.ScreenToWorldPoint(new Vector3(click_pos.x, click_pos.y, screenPos.z));
        
        // On the browsable map the figure stays at old_position.
        if(_gamedata.map_mode == 0){
            chr.transform.localPosition = old_position;
        } else {
            // First death phase: for one second the figure and door hold their points; when it
            // ends the distance panel resets and the Run animation starts.
            if( death_wait > 0.0f ) {
                death_wait -= Time.deltaTime;
                // to jafar position
                chr.transform.localPosition = old_position;
                if(_gamedata.map_mode == 1) door.transform.localPosition = door_position;
                if( death_wait <= 0.0f ) {
                    canvas_distance.transform.FindChild("panel_dst").gameObject.SetActive(true);
                    canvas_distance.transform.FindChild("panel_dst").gameObject.GetComponent<hud_distance>().reset();
                    Animator animator = chr.gameObject.GetComponent<arthur>().gameObject.GetComponent<Animator>();
                    animator.Play(@"Run");
                }
            }
            else if( death_run > 0.0f ) {
                // Dividing by 2 makes the walk last two seconds.
                death_run -= Time.deltaTime / 2.0f;
                
                // The door opens once, at 75% of the walk, and only when the valid checkpoint
                // offset is positive.
                if(_gamedata.map_mode == 1 && _gamedata.valid_checkpoint_offset > 0 && death_run <= 0.25f && !door_opened){
                    Animation door_animation = door.gameObject.GetComponent<Animation>();
                    if(door_animation != null){
                        door_animation.Play(@"active");
                    }
                    door_opened = true;
                }
                
                // On arrival the figure faces forward, returns to waiting and the comment panel
                // shows a line.
                if( death_run <= 0.0f ) {
                    chr.transform.localRotation = Quaternion.Euler(0, 0, 0);
                    death_run = 0.0f;
                    chr.gameObject.GetComponent<Animator>().Play (@"waiting", -1, 0.0f);
                    canvas_distance.transform.FindChild("panel_com").gameObject.SetActive(true);
                    
                    string dialogues = string.Empty;
                    if(_gamedata.valid_checkpoint_offset > 0){
                        int num_opts = _game.get_parms().map_jafar_good.Length;
                        if(num_opts>0){
                            // Random.value can reach 1, which would equal the count, so the Min
                            // keeps the index valid; with 3 lines, 1.0 gives 3, clamped to 2.
                            float rndo = Mathf.Min(Random.value * num_opts, num_opts - 1);
                            dialogues = _game.get_parms().map_jafar_good[Mathf.FloorToInt(rndo)];
                        }
                    } else {
                        int num_opts = _game.get_parms().map_jafar_bad.Length;
                        if(num_opts>0){
                            float rndo = Mathf.Min(Random.value * num_opts, num_opts - 1);
                            dialogues = _game.get_parms().map_jafar_bad[Mathf.FloorToInt(rndo)];    
                        }
                    }

                    canvas_distance.transform.FindChild("panel_com").transform.FindChild("text").gameObject.GetComponent<Text>().text = dialogues;
                    
                }
                
                // o goes from 0 to 1 as death_run falls; at death_run 0.5 the figure is halfway
                // and the map has scrolled half the z distance.
                float o = 1.0f - death_run;
                chr.transform.localPosition = Vector3.Lerp(old_position, new_position,o);
                offset = initial_offset - (new_position.z - old_position.z)*o;
            } else if( death_wait_canvas > 0.0f ){
                
                death_wait_canvas -= Time.deltaTime;
                
                if(death_wait_canvas <= 0.0f){
                    canvas_death.gameObject.SetActive (true);
                }
                
            }
        }
        
        if(inactive_time>0.0f) inactive_time -= Time.deltaTime;
        
        // ROUTE
        if(route_ask == true){
            if(jukebox == null) jukebox = _game.get_jukebox();
            // With 100 coins or more only the buy button shows; otherwise the video button shows
            // only while a video is available, and buy stays hidden.
            if(jukebox == null || !jukebox.get_video_available()) route_play_btn.gameObject.SetActive(false);
            if(_gamedata.plr_data.coins < 100) route_buy_btn.gameObject.SetActive(false);
            if(_gamedata.plr_data.coins >= 100) { route_buy_btn.gameObject.SetActive(true); route_play_btn.gameObject.SetActive(false); }
            else {
                if(jukebox != null && jukebox.get_video_available()){ route_play_btn.gameObject.SetActive(true); route_buy_btn.gameObject.SetActive(false); }
            }
            
        }
        
        if(waitscoremulti_renew > 0.0f){
            waitscoremulti_renew -= Time.deltaTime;
            if(waitscoremulti_renew <= 0.0f){
                // After the delay, three missions raise the multiplier by one, up to 20, reset
                // missions and save. The skip button comes back either way.
                if(_gamedata.plr_data.quest_mission >= 3 && _gamedata.plr_data.current_score_multiplier < 20){
                    _gamedata.plr_data.current_score_multiplier++;
                    _gamedata.plr_data.quest_mission = 0;
                    _gamedata.plr_data.save ();
                    _gamedata.save();
                    scoremulti_panel.gameObject.SetActive (true);
                    renew_scoremulti_panel();
                }
                scoremulti_panel.transform.FindChild("skip_short").gameObject.SetActive (true);
            }
        }
        
        if(lives_feedback_time > 0.0f){
            // The feedback is activated and its animation restarted once, at the start of the
            // countdown.
            if(!lives_feedback.gameObject.activeSelf){
                lives_feedback.gameObject.SetActive(true);
                lives_feedback.gameObject.GetComponent<my_animator>().reset_my_animator();
            }
            lives_feedback_time -= Time.deltaTime;
            if(lives_feedback_time <= 0.0f){
                lives_feedback.gameObject.SetActive(false);
            }
        }
        
        // The death canvas price is reset each frame to the priced view, then switched to "free"
        // when the cost is zero.
        canvas_death.transform.FindChild("buy").transform.FindChild("free").gameObject.SetActive(false);
        canvas_death.transform.FindChild("buy").transform.FindChild("coins_price").gameObject.SetActive(true);
        if(!_gamedata.checkpoint_bought && !_gamedata.checkpoint_over){
            buy_button.gameObject.SetActive(true);
            int cost = _gamedata.get_checkpoint_cost();
            // Before the first checkpoint the cost shown is 0, matching button_buy, which allows
            // the purchase then regardless of coins.
            if(!_gamedata.plr_data.first_checkpoint){
                cost = 0;
            }
            if(cost<=0){
                canvas_death.transform.transform.FindChild("buy").FindChild("free").gameObject.SetActive(true);
                canvas_death.transform.transform.FindChild("buy").FindChild("coins_price").gameObject.SetActive(false);
            } else {
                canvas_death.transform.FindChild("buy").transform.FindChild("coins_price").transform.FindChild("coins_price").gameObject.GetComponent<Text>().text = cost.ToString();
            }
        } else {
            buy_button.gameObject.SetActive(false);
        }
        
        
        // The play panel video button is dimmed and disabled whenever the jukebox is missing or
        // reports no video.
        if (jukebox != null && jukebox.get_video_available ()) {
            play_panel_video_btn.gameObject.GetComponent<canvas_button>().working = true;
            play_panel_video_btn.gameObject.GetComponent<Image>().color = new Color(1,1,1,1);
        } else {
            play_panel_video_btn.gameObject.GetComponent<Image>().color = new Color(1,1,1,0.5f);
            play_panel_video_btn.gameObject.GetComponent<canvas_button>().working = false;
        }
        
        if(curr_quest != null){
            // Refreshed each frame while a quest is selected, since the target and prize come from
            // methods of the descriptor.
            quest_action_txt.text = action_texts[(int)curr_quest.type] +" "+curr_quest.get_target()+(curr_quest.type==QuestType.Run?"mt":string.Empty);
            quest_prize_txt.text = "Obtain "+curr_quest.get_prize()+"x";
        }
        
        
        if(_gamedata.map_mode == 0){
          
           // Dragging works only on the browsable map, with no quest or area panel, no route panel
           // and no debounce running.
           if (input_class.get_click (0) && !quest_panel.gameObject.activeSelf && inactive_time <= 0.0f && !area_panel.gameObject.activeSelf && route_ask == false) {
                // On the first frame of a press the start point and offset are recorded and the
                // idle return is cancelled.
                if (!pressed) {
                    drag_start = click_world;
                    _gamedata.drag_time = 0.0f;
                    drag_offset_start = offset;
					initial_target_offset = target_offset = offset;
                    pressed = true;
                    time_back = 0.0f;
                }
                else {
                    prev_pos = click_pos;
                    // The target follows the pointer: press offset plus the z distance dragged,
                    // and drag_speed is the total change since the press.
                    target_offset = (click_world.z - drag_start.z) + drag_offset_start;
					drag_speed = target_offset - initial_target_offset;
					drgspd = 0.0f;
                }
            } else {
				// On release the last drag displacement becomes the fling speed, raised by 10%,
				// with its one-second decay started.
				if(pressed && !swiped){
					drag_speed_decrease = 1.0f;
					drag_speed*=1.1f;
				}
                pressed = false;
                swipe = new Vector2 (0, 0);
                swiped = false;
            }
			
			if(drag_speed_decrease > 0.0f) drag_speed_decrease -= Time.deltaTime;
			if(drag_speed_decrease <= 0.0f) {
				drag_speed_decrease = 0.0f; 
			}
			
			// The sine eases from full speed to 0 over the decay. A 4-unit drag gives 4.4 at
			// release and about 3.1 half a second later.
			float ds = drag_speed * Mathf.Sin(drag_speed_decrease*1.57f);
			
			target_offset += ds * Time.deltaTime;
			
			offset = target_offset;
			
			// After three seconds without a press or fling, SmoothDamp pulls the target back to
			// the resting offset (smooth time 2, top speed 500).
			if(ds <= 0.01f && !pressed){
				time_back  += Time.deltaTime;
				if(time_back >= 3.0f){
					target_offset = Mathf.SmoothDamp(target_offset, initial_offset,ref offspd, 2.0f, 500.0f);
				}
			} else {
				time_back = 0.0f;
				offspd = 0.0f;
			}
        }
        
        // The clamp applies in both modes, so the death walk also stays inside the map's range.
        offset = Mathf.Clamp(offset, -(limits.y), -(limits.x));
        
        // Each checkpoint pattern shows as 90 metres; an offset of 7 reads "630m".
        float meters = (int)_gamedata.plr_data.current_checkpoint_offset * 90.0f;
        plr_banner.FindChild("txt").gameObject.GetComponent<TextMesh>().text = meters.ToString()+"m";
        
        Vector3 pos = _map.transform.localPosition;
        // Only z changes, which scrolls the map under the fixed camera.
        pos.z = offset;
        _map.transform.localPosition = pos;
        
    }
    
    /// <summary>
    /// Returns false when neither the quest nor the area panel is open. Otherwise it closes both,
    /// re-enables the main buttons, starts the debounce and returns true.
    /// </summary>
    public bool close_quest(){
        if (!quest_panel.gameObject.activeSelf && !area_panel.gameObject.activeSelf) {
            return false;
        }
        Debug.Log ("quest quit");
        btn_tutorial.gameObject.GetComponent<canvas_button> ().working = true;
        btn_play.gameObject.GetComponent<canvas_button> ().working = true;
        btn_route.gameObject.GetComponent<canvas_button> ().working = true;
        btn_quit.gameObject.GetComponent<canvas_button> ().working = true;
        quest_panel.gameObject.GetComponent<my_animator>().reset_my_animator();
        quest_panel.gameObject.SetActive (false);
        area_panel.gameObject.SetActive (false);
        inactive_time = 0.25f;
        return true;
    }
    
    public void music_stop(){
        // Looks up the object named GameMusic each call; nothing happens when it is absent.
        GameObject go_gm = GameObject.Find("GameMusic");
        if(go_gm){
            AudioSource a = go_gm.GetComponent<AudioSource>( );
            a.Stop();
        }
    }
    
    public void music_play(){
        // A music setting of 0 keeps the music from starting.
        if(_gamedata.music == 0) return;
        GameObject go_gm = GameObject.Find("GameMusic");
        if(go_gm){
            AudioSource a = go_gm.GetComponent<AudioSource>( );
            a.Play();
        }
    }
    
    public void video_failed (int ctx)
    {
        // fade_white above zero makes button_click ignore all clicks.
        _gamedata.fade_white = 0.99f;
    }

    /// <summary>
    /// Handles finished videos by the context passed to play_video: 4 randomizes the route, 2
    /// closes the play panel and shows the lives feedback for two seconds, 3 doubles the run's
    /// coins.
    /// </summary>
    public void video_completed (int ctx)
    {
        switch (ctx) {
        case 4:
            randomize_route();
            break;
        case 2:
                Debug.Log ("play_panel quit");
                btn_tutorial.gameObject.GetComponent<canvas_button> ().working = true;
                btn_play.gameObject.GetComponent<canvas_button> ().working = true;
                btn_quit.gameObject.GetComponent<canvas_button> ().working = true;
                btn_route.gameObject.GetComponent<canvas_button> ().working = true;
                play_panel.gameObject.SetActive(false);
                quest_panel.gameObject.SetActive(false);
                area_panel.gameObject.SetActive(false);
                inactive_time = 0.25f;
                lives_feedback_time = 2.0f;
            break;
        case 3:
            panel_coins.gameObject.GetComponent<hud_coins> ().reset ();
            panel_coins_collected.gameObject.GetComponent<hud_coins_collected> ().reset ();
            // temp_coins is added to coins once more and then doubled; 50 collected adds another
            // 50, and temp_coins becomes 100.
            _gamedata.plr_data.coins += _gamedata.temp_coins;
            _gamedata.temp_coins *= 2;
            _gamedata.plr_data.save ();
            _gamedata.save();
            _gamedata.coins_doubled = true;
            _gamedata.fade_white = 0.99f;
            break;
        }

    }
    
    public void button_over () 
    {
    }
    
    /// <summary>
    /// fn[0] is the button code and fn[1] an extra value read only by code 20. Clicks are dropped
    /// during a fade, the debounce or after play was pressed. With the route panel open, only the
    /// three route codes act; otherwise the reminder codes run first, then the main codes if
    /// neither attention nor reminder is showing.
    /// </summary>
    public void button_click (int[] fn) 
    {
        if (_gamedata.fade_white > 0.0f) {
            return;
        }
        if (inactive_time > 0.0f) {
            return;
        }
        if (_gamedata.play_pressed) {
            return;
        }

        video_jukebox jbx = _game.get_jukebox ();
        if(route_ask == true){
            switch( fn[0] ){
                case 3999:
                    route_panel.gameObject.SetActive(false);
                    route_ask = false;
                break;
                case 4000:
                    route_panel.gameObject.SetActive(false);
                    route_ask = false;
                    // Video context 4 leads to randomize_route through video_completed.
                    jbx.play_video( gameObject, -1, 4);
                break;
                case 4001:
                    route_panel.gameObject.SetActive(false);
                    route_ask = false;
                    // Paying 100 coins randomizes the route at once; with fewer coins the panel
                    // just closes.
                    if(_gamedata.plr_data.coins >= 100){
                        _gamedata.consume_coins(100);
                        _game.spend_coins();
                        _gamedata.plr_data.save ();
                        _gamedata.save ();
                        randomize_route();
                    }
                break;
            }
        } else {
        // reminder
            switch( fn[0] ){
                // 101 dismisses the reminder.
                case 101:
                    if(reminder.gameObject.activeSelf){
                        reminder.gameObject.SetActive(false);
                    }
                    break;
                case 102:
                    if(reminder.gameObject.activeSelf){
                        // 102 leaves the death map from the reminder.
                        _game.close_death(false);
                    }
                    break;
                case 501:
                    // 501 buys the checkpoint only when the reminder is hidden, and hides the
                    // attention overlay.
                    if(!reminder.gameObject.activeSelf){
                        button_buy();
                        attention.gameObject.SetActive(false);
                    }
                    break;
            }
            
            if(!attention.gameObject.activeSelf && !reminder.gameObject.activeSelf){
              
                switch (fn [0]) {
                    case 2000:
                        // With no jukebox yet, the first click only fetches it; a later click
                        // plays video context 3.
                        if(jbx == null) jbx = _game.get_jukebox();
                        else {
                            jbx.play_video( gameObject, -1, 3);
                        }
                        break;
                    case 600:
                        // 600 opens the route panel and switches clicks to the route codes.
                        route_panel.transform.FindChild("panel").gameObject.GetComponent<my_animator>().reset_my_animator();
                        route_panel.gameObject.SetActive(true);
                        route_ask = true;
                        break;
                    case 9002:
                        // 9002 costs 1000 coins for one mission, up to 3, and starts the
                        // one-second check. With fewer coins it opens the store. It is ignored
                        // while a previous check is pending.
                        if(waitscoremulti_renew <= 0.0f){
                            if(_gamedata.plr_data.coins >= 1000){
                                if(_gamedata.plr_data.quest_mission < 3){
                                    _gamedata.plr_data.quest_mission++;
                                }
                                scoremulti_panel.transform.FindChild("skip_short").gameObject.SetActive (false);
                                waitscoremulti_renew = 1.0f;
                                renew_scoremulti_panel();
                                _gamedata.consume_coins(1000);
                                _game.spend_coins();
                            } else {
                                _game.action(GameState.Store, GameState.Null);
                            }
                        }
                        break;
                    case 9000:
                        renew_scoremulti_panel();
                        scoremulti_panel.transform.FindChild("skip_short").gameObject.SetActive (true);
                        break;
                    case 9001:
                        scoremulti_panel.gameObject.SetActive (true);
                        break;
                    case 3001:
                        _game.action(GameState.Store, GameState.Null);
                        break;
                    case 3002:
                        // 3002 fades out and requests video context 2 on the runner's object; with
                        // no video, play_pressed is cleared.
                        if (jbx.get_video_available ()) {
                            _gamedata.fade_white = 0.99f;
                            jbx.play_video (_game.gameObject, -1, 2);
                        } else {
                            _gamedata.play_pressed= false;
                        }
                        break;
                    case 2999:
                        // 2999 closes the play panel and any quest or area panel, with the
                        // debounce.
                        Debug.Log ("play_panel quit");
                        btn_tutorial.gameObject.GetComponent<canvas_button> ().working = true;
                        btn_play.gameObject.GetComponent<canvas_button> ().working = true;
                        btn_quit.gameObject.GetComponent<canvas_button> ().working = true;
                        btn_route.gameObject.GetComponent<canvas_button> ().working = true;
                        play_panel.gameObject.SetActive (false);
                        quest_panel.gameObject.SetActive (false);
                        area_panel.gameObject.SetActive (false);
                        inactive_time = 0.25f;
                        break;
                    case 999:
                        Debug.Log ("quest quit");
                        btn_tutorial.gameObject.GetComponent<canvas_button> ().working = true;
                        btn_play.gameObject.GetComponent<canvas_button> ().working = true;
                        btn_quit.gameObject.GetComponent<canvas_button> ().working = true;
                        btn_route.gameObject.GetComponent<canvas_button> ().working = true;
                        quest_panel.gameObject.SetActive (false);
                        area_panel.gameObject.SetActive (false);
                        inactive_time = 0.25f;
                        break;
                    case 50:
                        // 50 switches the quest panel from results back to the description.
                        quest_results.gameObject.SetActive(false);
                        quest_description.gameObject.SetActive(true);
                        quest_panel.transform.FindChild("panel").gameObject.GetComponent<my_animator>().reset_my_animator();
                        inactive_time = 0.25f;
                        break;
                    case 100:
                        // 100 drops the carried quest. With no lives left and unlives false it
                        // opens the play panel and disables the main buttons; otherwise play
                        // starts.
                        _gamedata.quest = null;
                        if(_gamedata.plr_data.lives <= 0 && !_gamedata.plr_data.unlives){
                            play_panel.gameObject.SetActive (true);
                            btn_tutorial.gameObject.GetComponent<canvas_button> ().working = false;
                            btn_play.gameObject.GetComponent<canvas_button> ().working = false;
                            btn_quit.gameObject.GetComponent<canvas_button> ().working = false;
                            btn_route.gameObject.GetComponent<canvas_button> ().working = false;
                        } else {
                            _gamedata.play_pressed = true;
                            _game.play_button(false);
                        }
                        break;
                    case 500:
                        Debug.Log ("tutorial play");
                        _gamedata.play_pressed = true;
                        _game.play_button(true);
                        break;
                    case 1000:
                        Debug.Log ("quest play");
                        _gamedata.play_pressed = true;
                        // 1000 starts play with the quest last shown in the panel.
                        _gamedata.quest = curr_quest;
                        _game.play_button(false);
                        break;
                    case 1001: //start selected roam
                        // 1001 moves the player to new_area at checkpoint 0, resets the patterns,
                        // saves and starts a free-roam run, then clears play_pressed and
                        // re-enables the buttons.
                        if (!quest_panel.gameObject.activeSelf) {
                            Debug.Log ("roam play");
                            area_description.gameObject.SetActive(false);
                            area_panel.gameObject.SetActive (false);
                            _gamedata.quest = null;
                            _gamedata.plr_data.current_area = new_area;
                            _gamedata.plr_data.current_checkpoint_offset = 0;
                            for (int i=0; i<_gamedata.plr_data.initial_patterns.Length; i++){
                                _gamedata.plr_data.initial_patterns[i] = 255;
                            }
                            _gamedata.save();
                            _game.free_roam ();
                            _game.play_button (false);
                            _gamedata.play_pressed = false;
                            btn_tutorial.gameObject.GetComponent<canvas_button> ().working = true;
                            btn_play.gameObject.GetComponent<canvas_button> ().working = true;
                            btn_quit.gameObject.GetComponent<canvas_button> ().working = true;
                            btn_route.gameObject.GetComponent<canvas_button> ().working = true;
                            
                        }
                        break;
                    case 99:
                        // 99 closes the map in mode 0. On the death map it shows the reminder once
                        // when a checkpoint is still affordable and neither bought nor over;
                        // otherwise it leaves the death map.
                        if(_gamedata.map_mode == 0){
                            _game.close_map ();
                        } else { // death map
                            if(!reminded && _gamedata.valid_checkpoint_offset > 0 && _gamedata.plr_data.coins >= _gamedata.get_checkpoint_cost() && !_gamedata.checkpoint_bought && !_gamedata.checkpoint_over ){
                                reminder.gameObject.SetActive(true);
                                reminded = true;
                            } else {
                                _game.close_death(false);
                            }
                        }
                        break;
                    case 20:
                        // 20 opens the area panel for area fn[1] and remembers it for code 1001.
                        if (!quest_panel.gameObject.activeSelf && _gamedata.play_pressed == false && !play_panel.gameObject.activeSelf) {
                            Debug.Log ("free roaming " + fn [1]);
                            new_area = fn [1];
                            btn_tutorial.gameObject.GetComponent<canvas_button> ().working = false;
                            btn_play.gameObject.GetComponent<canvas_button> ().working = false;
                            btn_quit.gameObject.GetComponent<canvas_button> ().working = false;
                            btn_route.gameObject.GetComponent<canvas_button> ().working = false;
                            area_description.gameObject.SetActive(true);
                            area_panel.transform.FindChild ("txt").gameObject.GetComponent<Text> ().text = _gamedata.get_area (fn [1]).localized_name;
                            area_panel.gameObject.SetActive (true);
                        }
                        break;
                    case 0:
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                    case 6:
                    case 7:
                    case 8:
                    case 9:
                        if (play_panel.gameObject.activeSelf == false && quest_panel.gameObject.activeSelf == false && play_panel.gameObject.activeSelf == false && _gamedata.play_pressed == false && area_panel.gameObject.activeSelf == false && _gamedata.fade_white <=0.0f) {
                            // The quest panel opens on the next LateUpdate, not during this click.
                            book_open_quest = fn [0];
                        }
                        break;   
                        default: break; 
                }
            }
        }
    }
    
    /// <summary>
    /// Buys the checkpoint when coins cover the cost or before the first checkpoint, which Update
    /// shows as free. It marks it bought and plays the checkpoint animation. Otherwise it opens the
    /// store.
    /// </summary>
    public void button_buy(){
        if(_gamedata.plr_data.coins >= _gamedata.get_checkpoint_cost() || !_gamedata.plr_data.first_checkpoint){
            _game.buy_checkpoint ();
            buy_button.gameObject.SetActive(false);
            panel_coins.gameObject.GetComponent<hud_coins> ().reset ();
            _gamedata.checkpoint_bought = true;
            chr.gameObject.GetComponent<Animator>().Play("checkpoint", -1, 0.0f);

        } else {
            _game.action (GameState.Store, GameState.Null);
        }
    }
    
}
