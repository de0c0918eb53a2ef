/*
 * Runs a tile-matching board: it deals a texture and type to every tile at start, removes a
 * selected pair when the two match, and recounts the free matching pairs after each frame. Tiles
 * call back into it when tapped. Tiles also share the selected and hintObject fields with it and
 * read them to choose their tint. The move count decides when the shuffle button shows and when
 * the game is over, and an empty board sets clear.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class game : MonoBehaviour {

    public GameObject selected;
    public Texture2D[] tiles;
    /// <summary>
    /// Per-type counts. During dealing they hold how many of each of the 42 types are on the board.
    /// During a shuffle they hold how many of each are still left to hand out.
    /// </summary>
    public int[] used=new int[42];
    public int possibleMoves;
    public int shuffles;
    public int hints;
    public bool clear;
    public bool gameOver;
    public GUISkin guiSkin;
    public AudioClip selection;
    public AudioClip clearTile;
    public GameObject hintObject;

    public virtual void Start() {
        SetTiles();
    }
    public virtual void Update() {
        if (Input.GetKeyUp(KeyCode.Escape)) Application.Quit();
    }
    public virtual void LateUpdate() {
        StartCoroutine (CountMoves());
    }
    public virtual void SetTiles (){
        tile[] ts = FindObjectsOfType(typeof(tile)) as tile[];
        foreach (tile t in ts) 
            SetType(t.gameObject);
    }
    public virtual void SetType (GameObject g){
        bool set=false;
        // Types 0..33 may be dealt up to four times and types 34..41 once each, which gives at
        // most 34*4+8 = 144 tiles. If the drawn type is already full, the method retries with a
        // new random draw.
        int rand=Random.Range(0,42);
        if (rand <=33){
            if (used[rand] < 4){
                g.renderer.material.mainTexture=tiles[rand];
                g.GetComponent<tile>().type=rand;
                used [rand]++;
                set = true;
            }
        }else if (used[rand] < 1){
            g.renderer.material.mainTexture=tiles[rand];
            g.GetComponent<tile>().type=rand;
            used [rand]++;
            set=true;
        }
        if (!set)SetType(g);
    }
    /// <summary>
    /// Draws from the pool that Shuffle filled and removes one from it each time. The board
    /// therefore keeps the same types, and only their places change.
    /// </summary>
    public virtual void SetTypeShuffle (GameObject g){
        bool set=false;
        int rand=Random.Range(0,42);
        if (used[rand] > 0){
            g.renderer.material.mainTexture=tiles[rand];
            g.GetComponent<tile>().type=rand;
            used [rand]--;
            set=true;
        }
        if (!set)SetTypeShuffle(g);
    }
    /// <summary>
    /// A pair matches when the types are equal, when both lie in 34..37, or when both lie in
    /// 38..41. So types 35 and 36 clear each other even though each was dealt once. On a mismatch
    /// the selection moves to the new tile and any hint is dropped.
    /// </summary>
    public virtual void Compare (GameObject g){
        int t1=selected.GetComponent<tile>().type;
        int t2=g.GetComponent<tile>().type;
        if (t1 == t2){
            Destroy (g);
            Destroy (selected);
            PlaySound(2);
        }else if (t1 >33 && t1 <38 &&t2 >33 && t2 <38){
            Destroy (g);
            Destroy (selected);
            PlaySound(2);
        }else if (t1 >37 && t1 <42 && t2 >37 && t2 <42){
            Destroy (g);
            Destroy (selected);
            PlaySound(2);            
        }else{
            selected=g;
            hintObject=null;
            PlaySound(1);
        }
    }
    public virtual void Shuffle (){
        // Rebuilding the counts from the tiles still present makes SetTypeShuffle hand back
        // exactly those types.
        used=new int[42];
        tile[] ts = FindObjectsOfType(typeof(tile)) as tile[];
        foreach (tile t in ts){
            used[t.type]++;
        }        
        foreach (tile t in ts) SetTypeShuffle(t.gameObject);
        shuffles--;
    }
    public virtual IEnumerator CountMoves() {
        // Waiting one frame lets objects passed to Destroy this frame leave the scene before they
        // are counted.
        yield return null;
        possibleMoves=0;
        tile[] ts = (tile[])FindObjectsOfType(typeof(tile));
        if (ts.Length == 0) clear = true;
        tile[] ts2 = (tile[])FindObjectsOfType(typeof(tile));
        foreach (tile t in ts) {
            foreach (tile t2 in ts2){
                if (t.gameObject!=t2.gameObject && t.free && t2.free){
                    if (t.type==t2.type){
                        possibleMoves++; 
                    }else if (t.type >33 && t.type <38 && t2.type >33 && t2.type <38){
                        possibleMoves++;
                    }else if (t.type >37 && t.type <42 && t2.type >37 && t2.type <42){
                        possibleMoves++;                
                    }
                }
            }
        }
        // Each pair is found twice, as (a,b) and (b,a). Two free tiles of type 5 give 2 here and 1
        // after halving.
        possibleMoves=possibleMoves/2;
        // Game over needs tiles left, no shuffles left and no pair to take.
        if (ts.Length > 0 && shuffles==0 && possibleMoves==0){
            gameOver = true;
        }
    }
    /// <summary>
    /// Marks the first free matching pair found, using the same rules as Compare. The first tile
    /// becomes the selection, the second becomes the hint, and one hint is spent. If no pair
    /// exists, only possibleMoves changes: it stays zero until the next count.
    /// </summary>
    public virtual void Hint (){
        possibleMoves=0;
        tile[] ts = (tile[])FindObjectsOfType(typeof(tile));
        tile[] ts2 = (tile[])FindObjectsOfType(typeof(tile));
        foreach (tile t in ts) foreach (tile t2 in ts2)
            if (t.gameObject != t2.gameObject && t.free && t2.free){
                if (t.type==t2.type){
                    selected=t.gameObject;
                    hints--;
                    PlaySound(1);
                    hintObject=t2.gameObject;
                    return;
                }else if (t.type >33 && t.type <38 && t2.type >33 && t2.type <38){
                    selected=t.gameObject;
                    PlaySound(1);
                    hintObject=t2.gameObject;
                    hints--;
                    return;
                }else if (t.type >37 && t.type <42 && t2.type >37 && t2.type <42){
                    selected=t.gameObject;
                    PlaySound(1);
                    hintObject=t2.gameObject;
                    hints--;
                    return;
                }
            }
    }
    public virtual void OnGUI() {
        GUI.skin=guiSkin;
        // The shuffle button shows only when no moves remain and shuffles are left, so a shuffle
        // cannot be spent while pairs are still available.
        if (shuffles>0 && possibleMoves==0 && clear == false && gameOver == false){
            if (GUI.Button(new Rect(10f,437f,123f,33f),string.Empty,"shuffle")){
                Shuffle();
            }
        }
        if (hints>0 && clear == false && gameOver == false){
            if (GUI.Button(new Rect(718f,437f,72f,33f),string.Empty,"Hint")){
                Hint();
            }
        }
        if (clear){
            GUI.Label(new Rect(241.0f,150.0f,318.0f,61.0f),string.Empty,"clear");
            if (GUI.Button(new Rect(303.0f,300.0f,194.0f,43.0f),string.Empty,"playagain")){
                // Scene index 1 is the same scene the title screen loads, so this restarts the
                // board.
                Application.LoadLevel(1);
            }
            if (GUI.Button(new Rect(360.0f,380.0f,79.0f,36.0f),string.Empty,"quit")){
                Application.Quit();
            }
        }
        if (gameOver){            
            GUI.Label(new Rect(208f,150f,385f,61f),string.Empty,"gameover");
            if (GUI.Button(new Rect(303.0f,300.0f,194.0f,43.0f),string.Empty,"playagain")){
                Application.LoadLevel(1);
            }
            if (GUI.Button(new Rect(360.0f,380.0f,79.0f,36.0f),string.Empty,"quit")){
                Application.Quit();
            }
        }
    }
    /// <summary>
    /// 1 plays the selection clip and 2 plays the clear clip; any other value plays nothing.
    /// </summary>
    public virtual void PlaySound (int sound) {
        switch (sound) {
        case 1:        
            audio.PlayOneShot(selection);
            break;
        case 2:
            audio.PlayOneShot(clearTile);
            break;
        }            
    }

}
