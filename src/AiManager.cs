/*
 * Loads per-difficulty AI tables from two parameter files when the component wakes, then turns
 * them into shot choices by weighted random draws. Awake reads a shared file for special-shot,
 * charge and movement tables, then a file picked by the player's character for the serve and
 * receive tables. GetCtrlServe picks a weight row by the player's side, and GetCtrlRecieve by
 * where the opposing player stands on a 3x3 grid of the court. Both roll 0-99 and walk cumulative
 * weight bands to a PlayerManager.CtrlFlg combination. The difficulty row comes from
 * PLYENV.settingClass, read once in Awake.
 */
using UnityEngine;

public class AiManager : MonoBehaviour
{
    [SerializeField]
    public PlayerManager player;

    private MatchManager _MatchMng;

    private AIParam_OtherLoader _AIParam_OtherLoader = new AIParam_OtherLoader();

    /// <summary>
    /// Jagged table indexed [difficulty][shot], filled in Awake.
    /// </summary>
    private AISpShotParam[][] _AISpShotPrm;
    /// <summary>
    /// MAX is the entry count used to size the tables, not a usable shot.
    /// </summary>
    public enum Shot
    {
        TOPSPIN,
        SLICE,
        LOB,
        DROP,
        MAX
    }

    /// <summary>
    /// No range check: diff or shot at or above MAX throws IndexOutOfRangeException.
    /// </summary>
    public AISpShotParam GetAISpShotParam(Difficult diff, Shot shot)
    {
        return _AISpShotPrm[(int)diff][(int)shot];
    }

    private AIChargeParam[] _AIChargePrm;

    public AIChargeParam GetAIChargeParam(Difficult diff)
    {
        return _AIChargePrm[(int)diff];
    }

    private AI_D_MoveParam[] _AI_D_MovePrm;

    public AI_D_MoveParam GetAI_D_MoveParam(Difficult diff)
    {
        return _AI_D_MovePrm[(int)diff];
    }

    private AIParam_Char01Loader _AIParam_Char01Loader = new AIParam_Char01Loader();

    private AIServeParam[][] _AIServePrm;
    public enum Serve
    {
        LEFT,
        RIGHT,
        MAX
    }

    private AIReceiveParam[][] _AIReceivePrm;
    public enum Receive
    {
        FRONT_L,
        FRONT_C,
        FRONT_R,
        CENTER_L,
        CENTER_C,
        CENTER_R,
        BACK_L,
        BACK_C,
        BACK_R,
        MAX
    }

    public enum Difficult
    {
        EASY,
        NORMAL,
        HARD,
        MAX
    }

    private Difficult _DifficultID;

    // Use this for initialization
    void Awake()
    {
        // The cast does not check its range; a value outside 0-2 makes every later table lookup
        // throw.
        _DifficultID = (Difficult)PLYENV.settingClass;
        // Each Read that follows fills the next record from this file, so the loop order below
        // must match the file layout: per difficulty four shot records, then three charge records,
        // then three move records.
        _AIParam_OtherLoader.Load("Parameter/AIParam_Other");

        _AISpShotPrm = new AISpShotParam[(int)Difficult.MAX][];
        for (int i = 0; i < (int)Difficult.MAX; i++ )
        {
            _AISpShotPrm[i] = new AISpShotParam[(int)Shot.MAX];
            for (int j = 0; j < (int)Shot.MAX; ++j)
            {
                // Read takes the slot by ref, so it writes straight into the array cell.
                _AIParam_OtherLoader.Read(ref _AISpShotPrm[i][j]);
            }
        }

        _AIChargePrm = new AIChargeParam[(int)Difficult.MAX];
        for (int i = 0; i < (int)Difficult.MAX; ++i)
        {
            _AIParam_OtherLoader.Read(ref _AIChargePrm[i]);
        }

        _AI_D_MovePrm = new AI_D_MoveParam[(int)Difficult.MAX];
        for (int i = 0; i < (int)Difficult.MAX; ++i)
        {
            _AIParam_OtherLoader.Read(ref _AI_D_MovePrm[i]);
        }

        // player must be assigned before Awake runs; for example, a _CharaID of 0 loads
        // "Parameter/AIParam_Char01".
        _AIParam_Char01Loader.Load("Parameter/AIParam_Char0" + (player._CharaID + 1));

        _AIServePrm = new AIServeParam[(int)Difficult.MAX][];
        _AIReceivePrm = new AIReceiveParam[(int)Difficult.MAX][];

        // Records are interleaved per difficulty: two serve records (LEFT, RIGHT), then nine
        // receive records in Receive enum order, before the next difficulty starts.
        for (int i = 0; i < (int)Difficult.MAX; i++)
        {
            _AIServePrm[i] = new AIServeParam[(int)Serve.MAX];
            _AIReceivePrm[i] = new AIReceiveParam[(int)Receive.MAX];

            for (int j = 0; j < (int)Serve.MAX; ++j)
            {
                _AIParam_Char01Loader.Read(ref _AIServePrm[i][j]);
            }
            for (int j = 0; j < (int)Receive.MAX; ++j)
            {
                _AIParam_Char01Loader.Read(ref _AIReceivePrm[i][j]);
            }
        }

        // GetRecieveReferencePlayer uses this reference, so receive decisions need a GameObject
        // named "MatchManager" that carries a MatchManager component.
        _MatchMng = GameObject.Find("MatchManager").GetComponent(typeof(MatchManager)) as MatchManager;
    }

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }

    public Difficult DifficultID
    {
        get { return _DifficultID; }
    }

    /// <summary>
    /// Virtual, so a derived class can supply its own serve row; idx is a Serve value cast to int.
    /// </summary>
    protected virtual AIServeParam GetServeParam(int diff, int idx)
    {
        return _AIServePrm[diff][idx];
    }

    protected virtual AIReceiveParam GetReceiveParam(int diff, int idx)
    {
        return _AIReceivePrm[diff][idx];
    }

    public PlayerManager.CtrlFlg GetCtrlServe()
    {
        // The player's side picks the LEFT or RIGHT serve row for the current difficulty.
        AIServeParam param = GetServeParam((int)DifficultID, player.IsLeft() ? (int)Serve.LEFT : (int)Serve.RIGHT);

        // The integer overload excludes its upper bound, so randVal runs from 0 to 99.
        int randVal = UnityEngine.Random.Range(0, 100);

        // Each shot type owns a run of the 0-99 roll split into left, center and right bands. For
        // example, flat weights 10/20/10 map rolls 0-9 to left, 10-29 to center and 30-39 to
        // right, and slice bands then start at 40. A weight of 0 makes its band empty and its
        // check is skipped.
        int val = param.flat_l + param.flat_c + param.flat_r;
        if (0 <= randVal && randVal < val)
        {
            if (param.flat_l > 0 && (0 <= randVal && randVal < param.flat_l))
            {
                return PlayerManager.CtrlFlg.FLAT_S | PlayerManager.CtrlFlg.COURSE_LEFT;
            }
            else if (param.flat_c > 0 && (param.flat_l <= randVal && randVal < (param.flat_l + param.flat_c)))
            {
                return PlayerManager.CtrlFlg.FLAT_S;
            }
            else if (param.flat_r > 0 && ((param.flat_l + param.flat_c) <= randVal && randVal < (param.flat_l + param.flat_c + param.flat_r)))
            {
                return PlayerManager.CtrlFlg.FLAT_S | PlayerManager.CtrlFlg.COURSE_RIGHT;
            }
        }

        // tmp keeps the start of this shot's run, and val moves to its end.
        int tmp = val;
        val = val + param.slice_l + param.slice_c + param.slice_r;
        if (tmp <= randVal && randVal < val)
        {
            if (param.slice_l > 0 && (tmp <= randVal && randVal < (tmp + param.slice_l)))
            {
                return PlayerManager.CtrlFlg.SLICE_S | PlayerManager.CtrlFlg.COURSE_LEFT;
            }
            else if (param.slice_c > 0 && ((tmp + param.slice_l) <= randVal && randVal < (tmp + param.slice_l + param.slice_c)))
            {
                return PlayerManager.CtrlFlg.SLICE_S;
            }
            else if (param.slice_r > 0 && ((tmp + param.slice_l + param.slice_c) <= randVal && randVal < (tmp + param.slice_l + param.slice_c + param.slice_r)))
            {
                return PlayerManager.CtrlFlg.SLICE_S | PlayerManager.CtrlFlg.COURSE_RIGHT;
            }
        }

        tmp = val;
        val = val + param.spin_l + param.spin_c + param.spin_r;
        if (tmp <= randVal && randVal < val)
        {
            if (param.spin_l > 0 && (tmp <= randVal && randVal < (tmp + param.spin_l)))
            {
                return PlayerManager.CtrlFlg.SPIN_S | PlayerManager.CtrlFlg.COURSE_LEFT;
            }
            else if (param.spin_c > 0 && ((tmp + param.spin_l) <= randVal && randVal < (tmp + param.spin_l + param.spin_c)))
            {
                return PlayerManager.CtrlFlg.SPIN_S;
            }
            else if (param.spin_r > 0 && ((tmp + param.spin_l + param.spin_c) <= randVal && randVal < (tmp + param.spin_l + param.spin_c + param.spin_r)))
            {
                return PlayerManager.CtrlFlg.SPIN_S | PlayerManager.CtrlFlg.COURSE_RIGHT;
            }
        }

        tmp = val;
        val = val + param.top_l + param.top_c + param.top_r;
        if (tmp <= randVal && randVal < val)
        {
            if (param.top_l > 0 && (tmp <= randVal && randVal < (tmp + param.top_l)))
            {
                return PlayerManager.CtrlFlg.TOPSLICE_S | PlayerManager.CtrlFlg.COURSE_LEFT;
            }
            else if (param.top_c > 0 && ((tmp + param.top_l) <= randVal && randVal < (tmp + param.top_l + param.top_c)))
            {
                return PlayerManager.CtrlFlg.TOPSLICE_S;
            }
            else if (param.top_r > 0 && ((tmp + param.top_l + param.top_c) <= randVal && randVal < (tmp + param.top_l + param.top_c + param.top_r)))
            {
                return PlayerManager.CtrlFlg.TOPSLICE_S | PlayerManager.CtrlFlg.COURSE_RIGHT;
            }
        }

        // Reached when the roll lands at or past the sum of all twelve weights, so weights that
        // add up to less than 100 leave a chance of no serve command.
        return PlayerManager.CtrlFlg.NONE;
    }

    /// <summary>
    /// The court cell of the opposing player picks the receive weight row. The roll then picks the
    /// shot and course, and every result except NONE includes BALL.
    /// </summary>
    public PlayerManager.CtrlFlg GetCtrlRecieve(bool is_smash)
    {
        int column = -1;
        int row = -1;

        // The grid is based on the opposing team's player for this player's court side, not on
        // this player.
        Vector3 pos = GetRecieveReferencePlayer().Position;

        {
            // Row comes from the distance from z = 0. With a courtDepth of 24 the step is 4: |z|
            // under 4 gives row 2, under 8 gives row 1, and anything farther gives row 0.
            float z = Mathf.Abs(pos.z);
            if (z < CourtManager.courtDepth / 6.0f)
            {
                row = 2;
            }
            else if (z < CourtManager.courtDepth / 6.0f * 2)
            {
                row = 1;
            }
            else
            {
                row = 0;
            }
        }

        {
            // Outer thirds are split at ±courtWidth/6. Left and right swap with the sign of z, so
            // the same column index means the same side as seen from each end of the court.
            float x = pos.x;
            if (x < -CourtManager.courtWidth / 6.0f)
            {
                // For example, x below -courtWidth/6 gives column 0 when z is negative and column
                // 2 when z is positive.
                column = pos.z < 0 ? 0 : 2;
            }
            else if (x > CourtManager.courtWidth / 6.0f)
            {
                column = pos.z < 0 ? 2 : 0;
            }
            else
            {
                column = 1;
            }
        }

        // Row 0 is BACK, row 1 is CENTER and row 2 is FRONT; the columns are L, C, R. row and
        // column always end in 0-2, so the lookup stays in range.
        Receive[][] idx = { new Receive[] { Receive.BACK_L, Receive.BACK_C, Receive.BACK_R }
                          , new Receive[] { Receive.CENTER_L, Receive.CENTER_C, Receive.CENTER_R }
                          , new Receive[] { Receive.FRONT_L, Receive.FRONT_C, Receive.FRONT_R }
                          };

        AIReceiveParam param = GetReceiveParam((int)DifficultID, (int)idx[row][column]);

        int randVal = UnityEngine.Random.Range(0, 100);

        // Same cumulative band walk as in GetCtrlServe, in the order topspin, slice, lob, drop.
        int val = param.top_l + param.top_c + param.top_r;
        if (0 <= randVal && randVal < val)
        {
            if (param.top_l > 0 && (0 <= randVal && randVal < param.top_l))
            {
                return PlayerManager.CtrlFlg.COURSE_LEFT | PlayerManager.CtrlFlg.TOPSPIN | PlayerManager.CtrlFlg.BALL;
            }
            else if (param.top_c > 0 && (param.top_l <= randVal && randVal < (param.top_l + param.top_c)))
            {
                return PlayerManager.CtrlFlg.TOPSPIN | PlayerManager.CtrlFlg.BALL;
            }
            else if (param.top_r > 0 && ((param.top_l + param.top_c) <= randVal && randVal < (param.top_l + param.top_c + param.top_r)))
            {
                return PlayerManager.CtrlFlg.COURSE_RIGHT | PlayerManager.CtrlFlg.TOPSPIN | PlayerManager.CtrlFlg.BALL;
            }
        }

        int tmp = val;
        val = val + param.slice_l + param.slice_c + param.slice_r;
        if (tmp <= randVal && randVal < val)
        {
            if (param.slice_l > 0 && (tmp <= randVal && randVal < (tmp + param.slice_l)))
            {
                // On a smash the slice, lob and drop bands still choose the course, but the shot
                // flag becomes TOPSPIN.
                return PlayerManager.CtrlFlg.COURSE_LEFT | (is_smash ? PlayerManager.CtrlFlg.TOPSPIN : PlayerManager.CtrlFlg.SLICE) | PlayerManager.CtrlFlg.BALL;
            }
            else if (param.slice_c > 0 && ((tmp + param.slice_l) <= randVal && randVal < (tmp + param.slice_l + param.slice_c)))
            {
                return (is_smash ? PlayerManager.CtrlFlg.TOPSPIN : PlayerManager.CtrlFlg.SLICE) | PlayerManager.CtrlFlg.BALL;
            }
            else if (param.slice_r > 0 && ((tmp + param.slice_l + param.slice_c) <= randVal && randVal < (tmp + param.slice_l + param.slice_c + param.slice_r)))
            {
                return PlayerManager.CtrlFlg.COURSE_RIGHT | (is_smash ? PlayerManager.CtrlFlg.TOPSPIN : PlayerManager.CtrlFlg.SLICE) | PlayerManager.CtrlFlg.BALL;
            }
        }

        tmp = val;
        val = val + param.lob_l + param.lob_c + param.lob_r;
        if (tmp <= randVal && randVal < val)
        {
            if (param.lob_l > 0 && (tmp <= randVal && randVal < (tmp + param.lob_l)))
            {
                return PlayerManager.CtrlFlg.COURSE_LEFT | (is_smash ? PlayerManager.CtrlFlg.TOPSPIN : PlayerManager.CtrlFlg.LOB) | PlayerManager.CtrlFlg.BALL;
            }
            else if (param.lob_c > 0 && ((tmp + param.lob_l) <= randVal && randVal < (tmp + param.lob_l + param.lob_c)))
            {
                return (is_smash ? PlayerManager.CtrlFlg.TOPSPIN : PlayerManager.CtrlFlg.LOB) | PlayerManager.CtrlFlg.BALL;
            }
            else if (param.lob_r > 0 && ((tmp + param.lob_l + param.lob_c) <= randVal && randVal < (tmp + param.lob_l + param.lob_c + param.lob_r)))
            {
                return PlayerManager.CtrlFlg.COURSE_RIGHT | (is_smash ? PlayerManager.CtrlFlg.TOPSPIN : PlayerManager.CtrlFlg.LOB) | PlayerManager.CtrlFlg.BALL;
            }
        }

        tmp = val;
        val = val + param.drop_l + param.drop_c + param.drop_r;
        if (tmp <= randVal && randVal < val)
        {
            if (param.drop_l > 0 && (tmp <= randVal && randVal < (tmp + param.drop_l)))
            {
                return PlayerManager.CtrlFlg.COURSE_LEFT | (is_smash ? PlayerManager.CtrlFlg.TOPSPIN : PlayerManager.CtrlFlg.DROP) | PlayerManager.CtrlFlg.BALL;
            }
            else if (param.drop_c > 0 && ((tmp + param.drop_l) <= randVal && randVal < (tmp + param.drop_l + param.drop_c)))
            {
                return (is_smash ? PlayerManager.CtrlFlg.TOPSPIN : PlayerManager.CtrlFlg.DROP) | PlayerManager.CtrlFlg.BALL;
            }
            else if (param.drop_r > 0 && ((tmp + param.drop_l + param.drop_c) <= randVal && randVal < (tmp + param.drop_l + param.drop_c + param.drop_r)))
            {
                return PlayerManager.CtrlFlg.COURSE_RIGHT | (is_smash ? PlayerManager.CtrlFlg.TOPSPIN : PlayerManager.CtrlFlg.DROP) | PlayerManager.CtrlFlg.BALL;
            }
        }

        // Reached when the roll passes the sum of all the receive weights.
        return PlayerManager.CtrlFlg.NONE;
    }

    /// <summary>
    /// Depends on _MatchMng, which Awake sets, so this must not run before Awake.
    /// </summary>
    private PlayerManager GetRecieveReferencePlayer()
    {
        TeamManager team = _MatchMng.GetOppTeam(this.gameObject);
        return team.GetPlayer(player.CourtSide);
    }
}
