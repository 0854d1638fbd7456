/*
 * Runs a brick-breaker style game on a single MonoBehaviour whose state lives entirely in static
 * fields. Start sets up the camera, the header buttons, a three-digit score, the paddle, four
 * balls and a wall of blocks. Update then, once per frame, handles click feedback, pointer and key
 * input, moves the paddle, moves the balls and tests them against the blocks. Balls, blocks and
 * the click timer are TreeNode objects whose Name, Value, Metadata and Extra fields carry state,
 * direction and the GameObject. Blocks come from a reusable pool, so a restart or a refilled wall
 * moves existing blocks once the pool has grown large enough.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
public class Init : MonoBehaviour
{
    /// <summary>
    /// Applied by InitCamera; the sprites are placed at z between -2 and 1.
    /// </summary>
    private static Vector3 beginCamera = new Vector3(0, 0, -10);
    /// <summary>
    /// fLeft and fRight mean an arrow key is held; fMouse and fTouch mean the pointer is held since
    /// its press. Arrow input clears the pointer flags and a held pointer clears the arrow flags,
    /// so only one mode steers at a time.
    /// </summary>
    private static bool fLeft = false, fRight = false, fMouse = false, fTouch = false;
    /// <summary>
    /// Screen position captured only on the press frame, so a held pointer keeps steering toward
    /// the point where it first went down.
    /// </summary>
    private static Vector3 posTarget = new Vector3(0, 0, 0);
    /// <summary>
    /// When non-null, its Metadata holds the world point the paddle walks toward in ToTarget. It is
    /// set to null on arrival, at a paddle limit, or when arrow keys take over.
    /// </summary>
    private static TreeNode CTarget = null;

    /// <summary>
    /// Indexed by digit value, so digitSprites[7] is the image for 7; Start and SetCount pick
    /// entries by parsing single characters of the padded score.
    /// </summary>
    public static List<byte[]> digitSprites = new List<byte[]> {
        Res.c0, Res.c1, Res.c2, Res.c3, Res.c4, Res.c5, Res.c6, Res.c7, Res.c8, Res.c9
    };

    /// <summary>
    /// Pending press feedback: Extra is the pressed button, Value the seconds left (starting at
    /// 0.3) and Metadata its original scale. While it is set, OnClick ignores further button
    /// presses.
    /// </summary>
    private static TreeNode CClick = null;
   
    /// <summary>
    /// Holds the three digit sprites of the score as children: ones at index 0, tens at 1 and
    /// hundreds at 2.
    /// </summary>
    private static TreeNode Ccount = null;
    /// <summary>
    /// Blocks destroyed since the last restart; it also selects the speed tier in SetSpeed. Only
    /// Refr resets it, not the wall refill in Update.
    /// </summary>
    private static Int32 count = 0;

    /// <summary>
    /// fErrorUpdate limits the Update error report to a single call; stop holds the balls still
    /// until the first paddle input after Start or Refr.
    /// </summary>
    private static Boolean fErrorUpdate = false, stop = false;

    /// <summary>
    /// Parking spot for balls and blocks that are out of play, far outside the panel's x range of
    /// -2.3 to 2.3.
    /// </summary>
    private static Vector3 heap_pos = new Vector3(100f, 10f, -1f);
    private static GameObject hurl = null;
    /// <summary>
    /// Paddle start point, and also the launch point for every ball (0.3 higher), wherever the
    /// paddle currently is.
    /// </summary>
    private static Vector3 hurl_startpos = new Vector3(0f, -4.94f, -2f);
    /// <summary>
    /// Full paddle width; MoveBall tests the ball's x against half of it, 0.575 on each side of the
    /// centre.
    /// </summary>
    private static float hurl_width = 1.15f;
    /// <summary>
    /// Units per second, used both for arrow steering and for ToTarget.
    /// </summary>
    private static float hurl_speed = 3.8f;
    /// <summary>
    /// Play area bounds. The paddle stays 0.27 inside the x limits, balls bounce at 0.05 beyond the
    /// sides and top, and a ball is lost below y -5.5 (minYPanel minus 0.5).
    /// </summary>
    private static float minXPanel = -2.3f, maxXPanel = 2.3f, minYPanel = -5f, maxYPanel = 4f;

    /// <summary>
    /// Current multiplier for ball movement; SetSpeed replaces it with one of the tiers below.
    /// </summary>
    private static float ball_speed = 1f;
    /// <summary>
    /// Speed tiers chosen by score in SetSpeed, rising from 1 to 3.95.
    /// </summary>
    private static float ball_speed0 = 1f, ball_speed1 = 1.2f, ball_speed2 = 1.4f, ball_speed3 = 1.6f, ball_speed4 = 1.8f;
    private static float ball_speed5 = 2f, ball_speed6 = 2.2f, ball_speed7 = 2.4f, ball_speed8 = 2.6f, ball_speed9 = 2.8f;
    private static float ball_speed10 = 3f, ball_speed11 = 3.2f, ball_speed12 = 3.4f, ball_speed13 = 3.6f;
    private static float ball_speed14 = 3.7f, ball_speed15 = 3.8f, ball_speed16 = 3.9f, ball_speed17 = 3.95f;

    /// <summary>
    /// Each ball's Name is its state ("0" ready to launch, "1" in play, "2" lost below the panel),
    /// Value is its x direction factor, Metadata its y direction factor and Extra its sprite. Start
    /// replaces these with sprite-backed nodes.
    /// </summary>
    private static TreeNode CBall0 = new TreeNode(), CBall1 = new TreeNode(), CBall2 = new TreeNode(), CBall3 = new TreeNode();

    /// <summary>
    /// The z used for every block, both on the wall and when parked.
    /// </summary>
    private static float zBlock = -1f;
    /// <summary>
    /// Pool of every block ever created; Name "1" means placed on the wall and "0" means idle and
    /// reusable.
    /// </summary>
    private static TreeNode CHeapBlock = new TreeNode();
    /// <summary>
    /// Blocks currently on the wall; when it empties during play, Update rebuilds it.
    /// </summary>
    private static TreeNode CLstBlock = new TreeNode();

    private void Awake() 
    {
    }

    /// <summary>
    /// Any exception here, including a missing camera reported by InitCamera, goes to
    /// ReportMarkers.ONrepStart, and the rest of the setup is skipped.
    /// </summary>
    private void Start() // Для начальній операций
    {
        try
        {
            this.InitCamera();

            // OnClick compares hit object names with "backspace", "question" and "refr", so these
            // names must stay in step with it.
            ReportMarkers.CreateSprite("backspace", Res.backspace, new Vector3(-2f, 4.65f, -1), new Vector3(1.8f, 1.8f, 1f), true);
            ReportMarkers.CreateSprite("question", Res.question, new Vector3(-0.5f, 4.65f, -1), new Vector3(1.8f, 1.8f, 1f), true);
            ReportMarkers.CreateSprite("refr", Res.refr, new Vector3(0.9f, 4.65f, -1), new Vector3(1.8f, 1.8f, 1f), true); 
            
            ReportMarkers.CreateSprite("ver2", Res.c3, new Vector3(-1.2f, 4.7f, 0f), new Vector3(0.7f, 0.7f, 0f)); 
            ReportMarkers.CreateSprite("ver1", Res.point, new Vector3(-1.28f, 4.7f, 0f), new Vector3(0.7f, 0.7f, 0f)); 
            ReportMarkers.CreateSprite("ver0", Res.c2, new Vector3(-1.36f, 4.7f, 0f), new Vector3(0.7f, 0.7f, 0f));

            ReportMarkers.CreateSprite("panel", Res.panel, new Vector3(0f, -0.35f, 1f), new Vector3(2.8f, 3f, 1f));

            // count is 0 here, so text is "000" and every digit starts as 0. PadLeft guarantees at
            // least three characters, so the Substring calls below are valid.
            String text = Convert.ToString(count).PadLeft(3, '0');

            Ccount = new TreeNode();
            // SetCount addresses these as Children[0] for ones, [1] for tens and [2] for hundreds,
            // so the creation order c0, c1, c2 must stay matched to the x positions 2, 1.75 and
            // 1.5.
            Ccount.Child = new TreeNode { Extra = ReportMarkers.CreateSprite("c0", digitSprites[Convert.ToInt32(text.Substring(2, 1))], new Vector3(2f, 4.6f, 0f), new Vector3(1.9f, 1.9f, 0f)) };
            Ccount.Child = new TreeNode { Extra = ReportMarkers.CreateSprite("c1", digitSprites[Convert.ToInt32(text.Substring(1, 1))], new Vector3(1.75f, 4.6f, 0f), new Vector3(1.9f, 1.9f, 0f)) };
            Ccount.Child = new TreeNode { Extra = ReportMarkers.CreateSprite("c2", digitSprites[Convert.ToInt32(text.Substring(0, 1))], new Vector3(1.5f, 4.6f, 0f), new Vector3(1.9f, 1.9f, 0f)) };

            hurl = ReportMarkers.CreateSprite("hurl", Res.hurl, hurl_startpos, new Vector3(3f, 4f, 1f));

            // All four balls start parked at heap_pos with Name "0", so MoveBalls launches all of
            // them together on the first frame that is not stopped.
            CBall0 = new TreeNode { text = "ball0", Name = "0", Extra = ReportMarkers.CreateSprite("ball0", Res.ball, heap_pos, new Vector3(2.1f, 2.1f, 1f))};
            CBall1 = new TreeNode { text = "ball1", Name = "0", Extra = ReportMarkers.CreateSprite("ball1", Res.ball, heap_pos, new Vector3(2.1f, 2.1f, 1f))};
            CBall2 = new TreeNode { text = "ball2", Name = "0", Extra = ReportMarkers.CreateSprite("ball2", Res.ball, heap_pos, new Vector3(2.1f, 2.1f, 1f))};
            CBall3 = new TreeNode { text = "ball3", Name = "0", Extra = ReportMarkers.CreateSprite("ball3", Res.ball, heap_pos, new Vector3(2.1f, 2.1f, 1f))};

            // On this first call the pool is empty, so each of the 97 positions creates a new
            // block.
            CreateLstBlock();

            // The balls stay still until MoveHurl sees pointer or arrow input and clears stop.
            stop = true;
        }
        catch
        {          
            ReportMarkers.ONrepStart();
        }
    }

    /// <summary>
    /// Each frame runs in this order: click feedback timer, pointer input, keys, paddle, balls,
    /// block hits, then wall refill. Only the first exception caught is reported; later ones are
    /// swallowed.
    /// </summary>
    private void Update() // Для операций раз в кадр
    {
        try
        {
            if (CClick != null)
            {
                // Counts the press feedback down. At 60 frames per second the 0.3 s lasts about 18
                // frames, after which the button's scale is restored and clicks are accepted
                // again.
                float s = Convert.ToSingle(CClick.Value);
                s -= Time.deltaTime;
                if (s > 0)
                {
                    CClick.Value = s;
                }
                else
                {
                    (CClick.Extra as GameObject).transform.localScale = (Vector3)CClick.Metadata;
                    CClick = null;
                }
            }
            
            // Touch takes priority over the mouse. Only the first touch is read, and only its
            // Began and Ended phases matter.
            if (Input.touchCount > 0)
            {
                TouchPhase phase = Input.GetTouch(0).phase;
                if (phase == TouchPhase.Began)
                {
                    posTarget = Input.GetTouch(0).position;
                    fTouch = true;

                    RaycastHit hit;
                    // Button presses come from a physics raycast, so a button responds only if its
                    // object has a collider; OnClick ignores any other object that is hit.
                    if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.GetTouch(0).position), out hit))
                    {
                        OnClick(hit.collider.gameObject);
                    }
                }
                else if (phase == TouchPhase.Ended)
                {
                    fTouch = false;
                }
            }
            else if (Input.GetMouseButtonDown(0))
            {
                posTarget = Input.mousePosition;
                fMouse = true;
                
                RaycastHit hit;
                if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
                {
                    OnClick(hit.collider.gameObject);
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                fMouse = false;
            }

            // This else-if chain handles at most one of these keys per frame. Releases are checked
            // in a second chain, so a release is still seen on a frame when another key goes down.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Escape();
            }
            else if(Input.GetKeyDown(KeyCode.Q))
            {
                Quit();
            }
            else if (Input.GetKeyDown(KeyCode.Backspace))
            {
                Backspace();
            }
            else if (Input.GetKeyDown(KeyCode.Question))
            {
                Question();
            }
            else if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                fRight = true;
            }
            else if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                fLeft = true;
            }
            
            if (Input.GetKeyUp(KeyCode.RightArrow))
            {
                fRight = false;
            }
            else if (Input.GetKeyUp(KeyCode.LeftArrow))
            {
                fLeft = false;
            }

            // MoveHurl runs first because it refreshes CTarget from the held pointer, and ToTarget
            // then follows that target in the same frame.
            MoveHurl();
            ToTarget();

            MoveBalls();

            // Runs after MoveBalls, so hits are tested at the positions committed this frame.
            CheckBallsBlock();

            // The wall is rebuilt only while play is running, after at least one ball has left
            // state "0", and once every block is gone. count is kept, so the speed keeps climbing
            // across walls.
            if(!stop)
                if(CBall0.Name != "0" || CBall1.Name != "0" || CBall2.Name != "0" || CBall3.Name != "0")
                    if(CLstBlock.Children.Count == 0)
                        CreateLstBlock();
        }
        catch
        {
            if (!fErrorUpdate)
            {
                ReportMarkers.ONrepUpdate();
                fErrorUpdate = true;
            }
        }
    }

    /// <summary>
    /// Each button acts only when no press feedback is pending, which blocks repeated clicks for
    /// 0.3 s.
    /// </summary>
    private static void OnClick(GameObject goClick)
    {
        if (goClick.name == "backspace")
        {
            if (CClick == null)
            {
                OnClickSetScale(goClick);
                Backspace();
            }
        }
        else if (goClick.name == "question")
        {
            if (CClick == null)
            {
                OnClickSetScale(goClick);
                Question();
            }
        }
        else if (goClick.name == "refr")
        {
            if (CClick == null)
            {
                OnClickSetScale(goClick);
                Refr();
            }
        }
    }

    /// <summary>
    /// Shrinks the button by a factor of 1.3 (1.8 becomes about 1.38) and records the original
    /// scale so Update can restore it.
    /// </summary>
    private static void OnClickSetScale(GameObject goClick)
    {
        Vector3 scale = goClick.transform.localScale;
        goClick.transform.localScale = new Vector3(scale.x / 1.3f, scale.y / 1.3f, scale.y);
        CClick = new TreeNode { Extra = goClick, Value = 0.3f, Metadata = scale };
    }

    /// <summary>
    /// Builds the wall from a fixed list of 97 positions in ten rows, from y 4 down to 2.2 in steps
    /// of 0.2. Rows of ten leave a gap between -0.4 and 0.4; rows of nine are spaced 0.5 apart
    /// around 0.
    /// </summary>
    private static void CreateLstBlock()
    {
        List<Vector3> LstPos = new List<Vector3>();

        LstPos.Add(new Vector3(-2.2f, 4f, zBlock));
        LstPos.Add(new Vector3(-1.75f, 4f, zBlock));
        LstPos.Add(new Vector3(-1.3f, 4f, zBlock));
        LstPos.Add(new Vector3(-0.85f, 4f, zBlock));
        LstPos.Add(new Vector3(-0.4f, 4f, zBlock));
        LstPos.Add(new Vector3(0.4f, 4f, zBlock));
        LstPos.Add(new Vector3(0.85f, 4f, zBlock));
        LstPos.Add(new Vector3(1.3f, 4f, zBlock));
        LstPos.Add(new Vector3(1.75f, 4f, zBlock));
        LstPos.Add(new Vector3(2.2f, 4f, zBlock));

        LstPos.Add(new Vector3(-2f, 3.8f, zBlock));
        LstPos.Add(new Vector3(-1.5f, 3.8f, zBlock));
        LstPos.Add(new Vector3(-1f, 3.8f, zBlock));
        LstPos.Add(new Vector3(-0.5f, 3.8f, zBlock));
        LstPos.Add(new Vector3(0f, 3.8f, zBlock));
        LstPos.Add(new Vector3(0.5f, 3.8f, zBlock));
        LstPos.Add(new Vector3(1f, 3.8f, zBlock));
        LstPos.Add(new Vector3(1.5f, 3.8f, zBlock));
        LstPos.Add(new Vector3(2f, 3.8f, zBlock));

        LstPos.Add(new Vector3(-2.2f, 3.6f, zBlock));
        LstPos.Add(new Vector3(-1.75f, 3.6f, zBlock));
        LstPos.Add(new Vector3(-1.3f, 3.6f, zBlock));
        LstPos.Add(new Vector3(-0.85f, 3.6f, zBlock));
        LstPos.Add(new Vector3(-0.4f, 3.6f, zBlock));
        LstPos.Add(new Vector3(0.4f, 3.6f, zBlock));
        LstPos.Add(new Vector3(0.85f, 3.6f, zBlock));
        LstPos.Add(new Vector3(1.3f, 3.6f, zBlock));
        LstPos.Add(new Vector3(1.75f, 3.6f, zBlock));
        LstPos.Add(new Vector3(2.2f, 3.6f, zBlock));

        LstPos.Add(new Vector3(-2.2f, 3.4f, zBlock));
        LstPos.Add(new Vector3(-1.75f, 3.4f, zBlock));
        LstPos.Add(new Vector3(-1.3f, 3.4f, zBlock));
        LstPos.Add(new Vector3(-0.85f, 3.4f, zBlock));
        LstPos.Add(new Vector3(-0.4f, 3.4f, zBlock));
        LstPos.Add(new Vector3(0.4f, 3.4f, zBlock));
        LstPos.Add(new Vector3(0.85f, 3.4f, zBlock));
        LstPos.Add(new Vector3(1.3f, 3.4f, zBlock));
        LstPos.Add(new Vector3(1.75f, 3.4f, zBlock));
        LstPos.Add(new Vector3(2.2f, 3.4f, zBlock));

        LstPos.Add(new Vector3(-2.2f, 3.2f, zBlock));
        LstPos.Add(new Vector3(-1.75f, 3.2f, zBlock));
        LstPos.Add(new Vector3(-1.3f, 3.2f, zBlock));
        LstPos.Add(new Vector3(-0.85f, 3.2f, zBlock));
        LstPos.Add(new Vector3(-0.4f, 3.2f, zBlock));
        LstPos.Add(new Vector3(0.4f, 3.2f, zBlock));
        LstPos.Add(new Vector3(0.85f, 3.2f, zBlock));
        LstPos.Add(new Vector3(1.3f, 3.2f, zBlock));
        LstPos.Add(new Vector3(1.75f, 3.2f, zBlock));
        LstPos.Add(new Vector3(2.2f, 3.2f, zBlock));

        LstPos.Add(new Vector3(-2f, 3f, zBlock));
        LstPos.Add(new Vector3(-1.5f, 3f, zBlock));
        LstPos.Add(new Vector3(-1f, 3f, zBlock));
        LstPos.Add(new Vector3(-0.5f, 3f, zBlock));
        LstPos.Add(new Vector3(0f, 3f, zBlock));
        LstPos.Add(new Vector3(0.5f, 3f, zBlock));
        LstPos.Add(new Vector3(1f, 3f, zBlock));
        LstPos.Add(new Vector3(1.5f, 3f, zBlock));
        LstPos.Add(new Vector3(2f, 3f, zBlock));

        LstPos.Add(new Vector3(-2f, 2.8f, zBlock));
        LstPos.Add(new Vector3(-1.5f, 2.8f, zBlock));
        LstPos.Add(new Vector3(-1f, 2.8f, zBlock));
        LstPos.Add(new Vector3(-0.5f, 2.8f, zBlock));
        LstPos.Add(new Vector3(0f, 2.8f, zBlock));
        LstPos.Add(new Vector3(0.5f, 2.8f, zBlock));
        LstPos.Add(new Vector3(1f, 2.8f, zBlock));
        LstPos.Add(new Vector3(1.5f, 2.8f, zBlock));
        LstPos.Add(new Vector3(2f, 2.8f, zBlock));

        LstPos.Add(new Vector3(-2.2f, 2.6f, zBlock));
        LstPos.Add(new Vector3(-1.75f, 2.6f, zBlock));
        LstPos.Add(new Vector3(-1.3f, 2.6f, zBlock));
        LstPos.Add(new Vector3(-0.85f, 2.6f, zBlock));
        LstPos.Add(new Vector3(-0.4f, 2.6f, zBlock));
        LstPos.Add(new Vector3(0.4f, 2.6f, zBlock));
        LstPos.Add(new Vector3(0.85f, 2.6f, zBlock));
        LstPos.Add(new Vector3(1.3f, 2.6f, zBlock));
        LstPos.Add(new Vector3(1.75f, 2.6f, zBlock));
        LstPos.Add(new Vector3(2.2f, 2.6f, zBlock));

        LstPos.Add(new Vector3(-2.2f, 2.4f, zBlock));
        LstPos.Add(new Vector3(-1.75f, 2.4f, zBlock));
        LstPos.Add(new Vector3(-1.3f, 2.4f, zBlock));
        LstPos.Add(new Vector3(-0.85f, 2.4f, zBlock));
        LstPos.Add(new Vector3(-0.4f, 2.4f, zBlock));
        LstPos.Add(new Vector3(0.4f, 2.4f, zBlock));
        LstPos.Add(new Vector3(0.85f, 2.4f, zBlock));
        LstPos.Add(new Vector3(1.3f, 2.4f, zBlock));
        LstPos.Add(new Vector3(1.75f, 2.4f, zBlock));
        LstPos.Add(new Vector3(2.2f, 2.4f, zBlock));

        LstPos.Add(new Vector3(-2.2f, 2.2f, zBlock));
        LstPos.Add(new Vector3(-1.75f, 2.2f, zBlock));
        LstPos.Add(new Vector3(-1.3f, 2.2f, zBlock));
        LstPos.Add(new Vector3(-0.85f, 2.2f, zBlock));
        LstPos.Add(new Vector3(-0.4f, 2.2f, zBlock));
        LstPos.Add(new Vector3(0.4f, 2.2f, zBlock));
        LstPos.Add(new Vector3(0.85f, 2.2f, zBlock));
        LstPos.Add(new Vector3(1.3f, 2.2f, zBlock));
        LstPos.Add(new Vector3(1.75f, 2.2f, zBlock));
        LstPos.Add(new Vector3(2.2f, 2.2f, zBlock));

        // Positions are applied in list order, so pooled blocks are reused first and new ones are
        // created only when the pool runs out.
        FromHeapLstBlock(LstPos);
    }

    /// <summary>
    /// Only balls in play (Name "1") can break blocks; ready and lost balls are skipped.
    /// </summary>
    private static void CheckBallsBlock() 
    {
        if (CBall0.Name == "1")
        {
            CheckBlock(CBall0);
        }

        if (CBall1.Name == "1")
        {
            CheckBlock(CBall1);
        }

        if (CBall2.Name == "1")
        {
            CheckBlock(CBall2);
        }

        if (CBall3.Name == "1")
        {
            CheckBlock(CBall3);
        }
    }

    /// <summary>
    /// The hit test is a box of ±0.35 in x and ±0.15 in y around each block centre, using the
    /// ball's already moved position. For example, a block at (0.4, 3.6) is hit by a ball at (0.6,
    /// 3.7) but not by one at (0.8, 3.7).
    /// </summary>
    private static void CheckBlock(TreeNode CBall)
    {
        Vector3 posBall = (CBall.Extra as GameObject).transform.position;

        foreach (TreeNode c in CLstBlock.Children)
        {
            Vector3 pos = (c.Extra as GameObject).transform.position;

            if ((pos.x - 0.35f < posBall.x) && (pos.x + 0.35f > posBall.x))
                if ((pos.y - 0.15f < posBall.y) && (pos.y + 0.15f > posBall.y))
                {
                    // Only the vertical direction is reversed, whichever side the ball entered
                    // from.
                    CBall.Metadata = -(Single)CBall.Metadata;
                    c.Name = "0";
                    (c.Extra as GameObject).transform.position = new Vector3(heap_pos.x, heap_pos.y, zBlock);
                    // Returning right after Remove stops the loop from continuing over the
                    // collection it just changed, and limits each ball to one block per frame.
                    CLstBlock.Children.Remove(c);

                    count++;
                    // The score and speed tier update on every hit, so reaching 10 raises
                    // ball_speed from 1 to 1.2 at once.
                    SetCount();
                    SetSpeed();
                    return;
                }
        }
    }

    /// <summary>
    /// Appends one block per position to CLstBlock.
    /// </summary>
    private static void FromHeapLstBlock(List<Vector3> LstPos)
    {
        foreach (Vector3 v in LstPos)
        {
            CLstBlock.Child = FromHeapBlock(v);
        }
    }
    
    /// <summary>
    /// Reuses the first idle block in the pool. If none is idle, it creates a new block named after
    /// the current pool size (block0, block1, …) so names stay distinct, and adds it to the pool
    /// already marked as placed.
    /// </summary>
    private static TreeNode FromHeapBlock(Vector3 pos)
    {
        foreach (TreeNode c in CHeapBlock.Children)
        {
            if (c.Name == "0")
            {
                c.Name = "1";
                (c.Extra as GameObject).transform.position = pos;
                return c;
            }
        }

        String name = "block" + Convert.ToString(CHeapBlock.Children.Count);
        TreeNode CBlock = new TreeNode { text = name, Name = "1", Extra = ReportMarkers.CreateSprite(name, Res.block, pos, new Vector3(1.9f, 2f, 1f)) };
        CHeapBlock.Child = CBlock;
        return CBlock;
    }

    /// <summary>
    /// Parks every wall block and marks it idle so FromHeapBlock can reuse it. The wall list is
    /// cleared after the loop, not inside it.
    /// </summary>
    private static void LstBlockToHeap()
    {
        foreach (TreeNode c in CLstBlock.Children)
        {
            c.Name = "0";
            (c.Extra as GameObject).transform.position = new Vector3(heap_pos.x, heap_pos.y, zBlock);
        }

        CLstBlock.Children.Clear();
    }

    /// <summary>
    /// A held pointer sets a new target every frame and cancels arrow steering; an arrow key
    /// cancels the pointer and the target. Either one clears stop, which starts the balls.
    /// </summary>
    private static void MoveHurl()
    {
        if (fTouch)
        {
            Ray ray = Camera.main.ScreenPointToRay(posTarget);
            // ToTarget uses only the x of this point. With the orthographic camera set in
            // InitCamera the ray runs straight along z, so x is the same at any distance.
            CTarget = new TreeNode { Metadata = ray.GetPoint(10) };
            fRight = false; fLeft = false;
            stop = false;
        }
        else if (fMouse)
        {
            Ray ray = Camera.main.ScreenPointToRay(posTarget);
            CTarget = new TreeNode { Metadata = ray.GetPoint(10) };
            fRight = false; fLeft = false;
            stop = false;
        }

        if (fRight || fLeft)
        {
            Vector3 pos = hurl.transform.position;
            // For example, at 0.02 s per frame the paddle moves 3.8 × 0.02 = 0.076 units. A step
            // that would pass 2.03 (2.3 − 0.27) or −2.03 is skipped rather than clamped.
            float s = Time.deltaTime * hurl_speed;
          
            if (fRight)
            {
                if (pos.x + s < (maxXPanel - 0.27f)) pos.x += s;
                fTouch = false; fMouse = false; CTarget = null;
                stop = false;
            }
            if (fLeft)
            {
                if (pos.x - s > (minXPanel + 0.27f)) pos.x -= s;
                fTouch = false; fMouse = false; CTarget = null;
                stop = false;
            }

            hurl.transform.position = pos;
        }
    }

    /// <summary>
    /// Walks the paddle toward the target x at hurl_speed. The target is dropped when the next step
    /// would cross a paddle limit or when the paddle is within 0.1 of it.
    /// </summary>
    private static void ToTarget()
    {
        if (CTarget == null) return;

        Vector3 pos = hurl.transform.position;
        Vector3 target = (Vector3)CTarget.Metadata;
        float s = Time.deltaTime * hurl_speed;

        if (pos.x < target.x)
        {
            if (pos.x + s < (maxXPanel - 0.27f)) pos.x += s;
            else CTarget = null;
        }
        if (pos.x > target.x)
        {
            if (pos.x - s > (minXPanel + 0.27f)) pos.x -= s;
            else CTarget = null;
        }

        hurl.transform.position = pos;

        // With the 0.076 step from the example above, the paddle cannot step over this 0.2-wide
        // band, so it stops inside it.
        if ((pos.x < target.x + 0.1f) && (pos.x > target.x - 0.1f)) CTarget = null;
    }

    /// <summary>
    /// Balls launch only while play is not stopped. A ball with Name "0" is placed just above the
    /// paddle start point with random factors between 1.02 and 1.47; it always heads up, and heads
    /// right if the right arrow is held at that moment, otherwise left.
    /// </summary>
    private static void MoveBalls()
    {
        if (stop) return;

        if (CBall0.Name == "0")
        {
            CBall0.Name = "1";
            if (fRight)
            {
                CBall0.Value = UnityEngine.Random.Range(1.02f, 1.47f);
                CBall0.Metadata = UnityEngine.Random.Range(1.02f, 1.47f);
            }
            else
            {
                CBall0.Value = -UnityEngine.Random.Range(1.02f, 1.47f);
                CBall0.Metadata = UnityEngine.Random.Range(1.02f, 1.47f);
            }
            (CBall0.Extra as GameObject).transform.position = new Vector3(hurl_startpos.x, hurl_startpos.y + 0.3f, hurl_startpos.z);
        }
        // Every ball is moved each frame, whatever its state.
        MoveBall(CBall0);

        if (CBall1.Name == "0")
        {
            CBall1.Name = "1";
            if (fRight)
            {
                CBall1.Value = UnityEngine.Random.Range(1.02f, 1.47f);
                CBall1.Metadata = UnityEngine.Random.Range(1.02f, 1.47f);
            }
            else
            {
                CBall1.Value = -UnityEngine.Random.Range(1.02f, 1.47f);
                CBall1.Metadata = UnityEngine.Random.Range(1.02f, 1.47f);
            }
            (CBall1.Extra as GameObject).transform.position = new Vector3(hurl_startpos.x, hurl_startpos.y + 0.3f, hurl_startpos.z);
        }
        MoveBall(CBall1);

        if (CBall2.Name == "0")
        {
            CBall2.Name = "1";
            if (fRight)
            {
                CBall2.Value = UnityEngine.Random.Range(1.02f, 1.47f);
                CBall2.Metadata = UnityEngine.Random.Range(1.02f, 1.47f);
            }
            else
            {
                CBall2.Value = -UnityEngine.Random.Range(1.02f, 1.47f);
                CBall2.Metadata = UnityEngine.Random.Range(1.02f, 1.47f);
            }
            (CBall2.Extra as GameObject).transform.position = new Vector3(hurl_startpos.x, hurl_startpos.y + 0.3f, hurl_startpos.z);
        }
        MoveBall(CBall2);

        if (CBall3.Name == "0")
        {
            CBall3.Name = "1";
            if (fRight)
            {
                CBall3.Value = UnityEngine.Random.Range(1.02f, 1.47f);
                CBall3.Metadata = UnityEngine.Random.Range(1.02f, 1.47f);
            }
            else
            {
                CBall3.Value = -UnityEngine.Random.Range(1.02f, 1.47f);
                CBall3.Metadata = UnityEngine.Random.Range(1.02f, 1.47f);
            }
            (CBall3.Extra as GameObject).transform.position = new Vector3(hurl_startpos.x, hurl_startpos.y + 0.3f, hurl_startpos.z);
        }
        MoveBall(CBall3);
    }

    /// <summary>
    /// Advances one ball by Value and Metadata scaled by ball_speed and frame time. It bounces off
    /// the side and top walls, is lost below the bottom, and bounces off the paddle.
    /// </summary>
    private static void MoveBall(TreeNode CBall)
    {
        GameObject go = CBall.Extra as GameObject;
        Vector3 pos = go.transform.position;
        float s = Time.deltaTime * ball_speed;

        // For example, ball_speed 1, deltaTime 0.02, Value -1.2 and Metadata 1.3 move the ball by
        // (-0.024, +0.026).
        pos.x = pos.x + (s * (Single)CBall.Value);
        pos.y = pos.y + (s * (Single)CBall.Metadata);

        // When the new position is outside the panel it is not written back, so the ball stays
        // where it was and moves off in the reversed direction on the next frame.
        if ((pos.x > maxXPanel + 0.05f) || ((pos.x < minXPanel - 0.05f) || ((pos.y > maxYPanel + 0.05f) || (pos.y < minYPanel - 0.5f))))
        {
            if (pos.x > (maxXPanel + 0.05f))
            {
                CBall.Value = -(Single)CBall.Value;
            }
            else if (pos.y > (maxYPanel + 0.05f))
            {
                CBall.Metadata = -(Single)CBall.Metadata;
            }

            if (pos.x < (minXPanel - 0.05f))
            {
                CBall.Value = -(Single)CBall.Value;
            }
            else if (pos.y < minYPanel)
            {
                // Reached only when the outer test saw y below -5.5. MoveBalls never relaunches a
                // ball in state "2"; only Refr sets it back to "0".
                CBall.Name = "2";
                go.transform.position = heap_pos;
            }
        }
        else
        {
            Vector3 posHurl = hurl.transform.position;
            // Paddle contact means the ball is less than 0.18 above the paddle centre and within
            // half the paddle width.
            if ((pos.y < posHurl.y + 0.18f) && ((pos.x < posHurl.x + hurl_width / 2) && (pos.x > posHurl.x - hurl_width / 2)))
            {
                // A ball more than two frame steps below the contact line is already past the
                // paddle, so it keeps moving instead of bouncing.
                if (pos.y < posHurl.y + 0.18f - 2 * s)
                {
                    go.transform.position = pos;
                }
                else if (pos.x > posHurl.x)
                {
                    // Reverses the vertical direction with a small change that depends on the side
                    // hit. A ball falling with Metadata -1.2 leaves at 1.18 off the right half and
                    // 1.22 off the left half; the position is not written this frame.
                    CBall.Metadata = -((Single)CBall.Metadata + 0.02f);
                }
                else
                {
                    CBall.Metadata = -((Single)CBall.Metadata - 0.02f);
                }
            }
            else
            {
                go.transform.position = pos;
            }
        }
    }

    /// <summary>
    /// Picks the speed tier from count: steps of 10 up to 100, steps of 50 up to 400, then a tier
    /// below 500 and one above. For example, count 125 gives 3 and count 450 gives 3.9.
    /// </summary>
    private static void SetSpeed()
    {
        if(count < 10)
        {
            ball_speed = ball_speed0;
        }
        else if(count < 20)
        {
            ball_speed = ball_speed1;
        }
        else if (count < 30)
        {
            ball_speed = ball_speed2;
        }
        else if (count < 40)
        {
            ball_speed = ball_speed3;
        }
        else if (count < 50)
        {
            ball_speed = ball_speed4;
        }
        else if (count < 60)
        {
            ball_speed = ball_speed5;
        }
        else if (count < 70)
        {
            ball_speed = ball_speed6;
        }
        else if (count < 80)
        {
            ball_speed = ball_speed7;
        }
        else if (count < 90)
        {
            ball_speed = ball_speed8;
        }
        else if (count < 100)
        {
            ball_speed = ball_speed9;
        }
        else if (count < 150)
        {
            ball_speed = ball_speed10;
        }
        else if (count < 200)
        {
            ball_speed = ball_speed11;
        }
        else if (count < 250)
        {
            ball_speed = ball_speed12;
        }
        else if (count < 300)
        {
            ball_speed = ball_speed13;
        }
        else if (count < 350)
        {
            ball_speed = ball_speed14;
        }
        else if (count < 400)
        {
            ball_speed = ball_speed15;
        }
        else if (count < 500)
        {
            ball_speed = ball_speed16;
        }
        else
        {
            ball_speed = ball_speed17;
        }
    }

    /// <summary>
    /// Escape and Q both close the application through Application.Quit.
    /// </summary>
    private static void Escape() // Кнопка выход
    {
        Application.Quit();
    }

    private static void Quit() // Кнопка выход
    {
        Application.Quit();
    }

    /// <summary>
    /// Opens an external page through Application.OpenURL; the question button does the same with
    /// another page.
    /// </summary>
    private static void Backspace() // Кнопка назад
    {
        Application.OpenURL("https://portal.example/GP/GamePortal/index.html");
    }

    private static void Question() // Кнопка ?
    {
        Application.OpenURL("https://portal.example/Pg/Index/PgF-PgFGP_PopcornAbout-GP");
    }

    /// <summary>
    /// Restarts in this order: stop pointer steering, switch off the error reports, park all blocks
    /// before rebuilding so the pool is reused, and reset all four balls to "0" with no direction.
    /// Then the score and speed are zeroed and stop holds the balls until the next input.
    /// </summary>
    private static void Refr() // Заново
    {
        fMouse = false;
        fTouch = false;
        ReportMarkers.OFFrepStart();
        ReportMarkers.OFFrepUpdate();

        LstBlockToHeap();
        hurl.transform.position = hurl_startpos;

        (CBall0.Extra as GameObject).transform.position = heap_pos;
        // Value and Metadata are cleared here; MoveBalls sets new values when it relaunches the
        // ball, before MoveBall casts them.
        CBall0.Value = null;
        CBall0.Metadata = null;
        CBall0.Name = "0";

        (CBall1.Extra as GameObject).transform.position = heap_pos;
        CBall1.Value = null;
        CBall1.Metadata = null;
        CBall1.Name = "0";

        (CBall2.Extra as GameObject).transform.position = heap_pos;
        CBall2.Value = null;
        CBall2.Metadata = null;
        CBall2.Name = "0";

        (CBall3.Extra as GameObject).transform.position = heap_pos;
        CBall3.Value = null;
        CBall3.Metadata = null;
        CBall3.Name = "0";

        CreateLstBlock();
        count = 0;
        SetCount();
        SetSpeed();

        stop = true;
    }

    /// <summary>
    /// count 42 gives "042", so the hundreds sprite (Children[2]) shows 0, the tens shows 4 and the
    /// ones shows 2.
    /// </summary>
    private static void SetCount()
    {
        String text = Convert.ToString(count).PadLeft(3, '0');

        ReportMarkers.SetSprite(digitSprites[Convert.ToInt32(text.Substring(0, 1))], Ccount.Children[2].Extra as GameObject);
        ReportMarkers.SetSprite(digitSprites[Convert.ToInt32(text.Substring(1, 1))], Ccount.Children[1].Extra as GameObject);
        ReportMarkers.SetSprite(digitSprites[Convert.ToInt32(text.Substring(2, 1))], Ccount.Children[0].Extra as GameObject);
    }

    /// <summary>
    /// Throws if no object is named "Main Camera", and Start's catch reports that. Otherwise it
    /// fixes the camera at beginCamera as orthographic, with a solid background colour taken from
    /// ReportMarkers.
    /// </summary>
    private void InitCamera() // Инициализация камеры
    {
        GameObject cg = GameObject.Find("Main Camera");
        if (cg == null)
        {
            throw new Exception("Camera is absent");
        }
        cg.isStatic = true;
        cg.transform.position = beginCamera; // Позиция камеры
        Camera cl = cg.GetComponent<Camera>();
        cl.orthographic = true;
        cl.clearFlags = CameraClearFlags.SolidColor;
        cl.backgroundColor = ReportMarkers.Color_bg;
    }
}
