/*
 * Builds and runs one grid puzzle level. Start reads the saved level index, parses that level's
 * board size and pieces from the levels JSON, and zooms the main camera out until the board fits
 * the upper half of the screen and every piece packs into a tray grid in the lower half. It then
 * spawns board cells named bg-x-y and piece blocks named bl-k-x-y. Later code recovers grid
 * coordinates only by parsing these names. onPieceDrop takes a dropped piece, snaps it to the
 * closest free fit on the board and records it in map. When no cell is free, it marks the puzzle
 * solved, saves progress and requests an interstitial ad.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using GoogleMobileAds.Api;
using System;

public partial class Game : MonoBehaviour {

    public static float MIN_Z = 3f;

    public int lvl;

    public Transform bgPrefab;
    public Transform[] blockPrefabs1;
    public Transform[] blockPrefabs2;

    /// <summary>
    /// Inset distances, in world units, subtracted from the visible camera rectangle before the
    /// board and tray are sized and centred.
    /// </summary>
    public float bottomMargin;
    public float topMargin;
    public float rightMargin;
    public float leftMargin;

    /// <summary>
    /// Level index read from PlayerPrefs key "le"; it selects the JSON level and drives the
    /// progression counters on a win.
    /// </summary>
    public int nextlvl;
    /// <summary>
    /// Counters are reloaded from PlayerPrefs on each win, so these initial values are overwritten
    /// before use.
    /// </summary>
    public int counterEasy=0;
    public int counterNormal=0;
    public int counterHard=0;

    private Vector3 bottomLeft;
    private Vector3 topRight;
    private Vector3 center;

    private Vector2 screenSize;
    private float blockSize;

    private Vector3 bgStartPoint;

    /// <summary>
    /// Pieces parsed from the level, each holding its tray slot (x, y) and its block offsets;
    /// rebuilt on every pass of the camera-fitting loop.
    /// </summary>
    private List<Piece> pieces;

    /// <summary>
    /// Tray grid dimensions in cells for the current camera size; the tray may use only half the
    /// usable screen height.
    /// </summary>
    private int mapSizeX;
    private int mapSizeY;

    /// <summary>
    /// Largest tray column and row index occupied by any packed piece; Start turns them into counts
    /// by adding one.
    /// </summary>
    private int maxPieceX;
    private int maxPieceY;

    /// <summary>
    /// Indexed first by the level's blockType, then by colorStringtoIndex, to pick the prefab for a
    /// block.
    /// </summary>
    private Transform[][] blockPrefabSets;

    /// <summary>
    /// Gap between adjacent cells, taken from the BgBlock component; one cell step is always
    /// blockSize + bgMargin.
    /// </summary>
    private float bgMargin;
    /// <summary>
    /// Board occupancy indexed [x][y]: 0 means empty, otherwise the number of the piece covering
    /// the cell (the k in piece#k).
    /// </summary>
    private int[][] map;

    // Start is called before the first frame update
    void Start() {

        bgMargin = bgPrefab.GetComponent<BgBlock>().margin;

        blockPrefabSets = new Transform[2][];
        blockPrefabSets[0] = blockPrefabs1;
        blockPrefabSets[1] = blockPrefabs2;

        nextlvl = PlayerPrefs.GetInt("le");
        
        // The level JSON must provide sizeX, sizeY, blockType and a pieces array whose blocks are
        // [x, y] pairs.
        JSONObject level = (JSONObject)JSON.Parse(levels)[nextlvl];

        int sizeX = (int)level["sizeX"];
        int sizeY = (int)level["sizeY"];
        int blockType = (int)level["blockType"];


        map = new int[sizeX][];
        for (int i = 0; i < sizeX; i++) {
            map[i] = new int[sizeY];
        }

        blockSize = bgPrefab.GetComponent<BoxCollider2D>().size.x;

        bool max_success = false;

        // Starts zoomed in and only grows, so the loop settles on the smallest of the tried sizes
        // where the board fits and all pieces pack.
        Camera.main.orthographicSize = 1f;
        while (!max_success) {

            bottomLeft = Camera.main.ScreenToWorldPoint(Vector3.zero);
            bottomLeft.y += bottomMargin;
            bottomLeft.x += leftMargin;

            topRight = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
            topRight.y -= topMargin;
            topRight.x -= rightMargin;

            screenSize = new Vector2(topRight.x - bottomLeft.x, topRight.y - bottomLeft.y);

            mapSizeX = (int)Mathf.Floor(screenSize.x / (blockSize + bgMargin));
            // Only half the usable height is offered: the board takes the upper half and the tray
            // the lower half.
            mapSizeY = (int)Mathf.Floor(screenSize.y / 2 / (blockSize + bgMargin));

            // Board does not fit at this zoom; widen the view by 0.5 and recompute every
            // screen-derived value.
            if (sizeX > mapSizeX || sizeY > mapSizeY) {
                Camera.main.orthographicSize += 0.5f;
                continue;
            }

            // Fresh tray occupancy grid for this attempt; it is separate from the int map of the
            // board.
            bool[][] _map = new bool[mapSizeX][];
            for (int i = 0; i < mapSizeX; i++) {
                _map[i] = new bool[mapSizeY];
            }

            JSONArray arrPieces = (JSONArray)level["pieces"];

            // Pieces are reparsed each pass so tray positions from a failed attempt are discarded.
            pieces = new List<Piece>();

            for (int k = 0; k < arrPieces.Count; k++) {
                JSONObject jsonPiece = (JSONObject)arrPieces[k];
                Piece piece = new Piece();
                piece.color = (string)jsonPiece["color"];
                JSONArray arrBlocks = (JSONArray)jsonPiece["blocks"];
                piece.blocks = new List<Point>();
                for (int l = 0; l < arrBlocks.Count; l++) {
                    JSONArray b = (JSONArray)arrBlocks[l];
                    Point point = new Point();
                    point.x = (int)b[0];
                    point.y = (int)b[1];
                    // maxX and maxY record the piece's extent in cells, later used to centre the
                    // piece's parent object over its blocks.
                    if (piece.maxX < point.x) {
                        piece.maxX = point.x;
                    }

                    if (piece.maxY < point.y) {
                        piece.maxY = point.y;
                    }
                    piece.blocks.Add(point);
                }
                pieces.Add(piece);
            }

            max_success = true;
            // Reset before packing, because fillMapWithPiece only raises these values and a failed
            // pass would otherwise leave stale maxima.
            maxPieceX = 0;
            maxPieceY = 0;

            for (int k = 0; k < pieces.Count; k++) {
                Piece piece = pieces[k];
                bool isSet = false;
                // Greedy first fit: columns are scanned outermost, so each piece takes the lowest
                // free column, then the lowest row in it.
                for (int i = 0; i < mapSizeX; i++) {
                    for (int j = 0; j < mapSizeY; j++) {
                        if (pieceIsGoodHere(piece, _map, i, j)) {
                            piece.x = i;
                            piece.y = j;
                            fillMapWithPiece(piece, _map);
                            isSet = true;
                            break;
                        }
                    }
                    if(isSet) {
                        break;
                    }
                }

                // One piece that fits nowhere fails the whole attempt; zoom out by a full unit and
                // repack all pieces from scratch.
                if (!isSet) {
                    max_success = false;
                    Camera.main.orthographicSize += 1f;
                    break;
                }
            }
        }

        // Centre of the usable area: shifted up by half the bottom inset and down by half the top
        // inset, and likewise horizontally.
        center = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width / 2f, Screen.height / 2f, 0));
        center.y += bottomMargin / 2;
        center.y -= topMargin / 2;
        center.x += leftMargin / 2;
        center.x -= rightMargin / 2;

        GameObject bgContainer = new GameObject("_BACKGROUND_");

        Vector2 bgSize = new Vector2(sizeX * blockSize + (sizeX - 1) * bgMargin, sizeY * blockSize + (sizeY - 1) * bgMargin);
        // Board centre sits halfway between the usable centre and the top edge, that is, in the
        // middle of the upper half.
        bgStartPoint = new Vector3(center.x, (center.y + topRight.y) / 2, 3f);

        bgContainer.transform.position = bgStartPoint;

        for (int i = 0; i < sizeY; i++) {
            for (int j = 0; j < sizeX; j++) {
                Transform tempBlock = Instantiate(bgPrefab, new Vector3(bgStartPoint.x - bgSize.x / 2 + j * (blockSize + bgMargin) + blockSize / 2,
                                                                        bgStartPoint.y - bgSize.y / 2 + i * (blockSize + bgMargin) + blockSize / 2,
                                                                        0), Quaternion.identity);
                tempBlock.parent = bgContainer.transform;

                // Row i counts upward from the bottom, but the name flips it so y 0 is the top
                // row; with sizeY 5, row i 0 is named bg-x-4.
                tempBlock.name = "bg-" + j + "-" + (sizeY - i - 1);
            }
        }

        // Convert largest occupied index into cell count; for example, a max index of 2 gives a
        // tray 3 cells high.
        maxPieceX += 1;
        maxPieceY += 1;

        GameObject pieceContainer = new GameObject("_PIECES_");
        pieceContainer.transform.position = new Vector2(center.x, (center.y + bottomLeft.y) / 2);

        // Bottom-left corner of a tray block of maxPieceX by maxPieceY cells, centred in the lower
        // half of the usable area.
        Vector2 emptyZone = new Vector2(center.x - (maxPieceX * blockSize + (maxPieceX - 1) * bgMargin) / 2, ((center.y + bottomLeft.y) / 2) - (maxPieceY * blockSize + (maxPieceY - 1) * bgMargin) / 2);

        for (int k = 0; k < pieces.Count; k++) {
            GameObject piece = new GameObject("piece#" + (k + 1));
            piece.transform.parent = pieceContainer.transform;
            Piece p = pieces[k];

            Vector2 pieceSize = new Vector2((p.maxX + 1) * blockSize + (p.maxX) * bgMargin, (p.maxY + 1) * blockSize + (p.maxY) * bgMargin);

            // Tray y runs downward from the tray's top edge, so p.y 0 is the top row; the
            // half-size offset centres the parent over its blocks.
            piece.transform.position = new Vector3(
                                                      emptyZone.x + p.x * (blockSize + bgMargin) + pieceSize.x / 2,
                                                      emptyZone.y + (maxPieceY * blockSize + (maxPieceY - 1) * bgMargin) - p.y * (blockSize + bgMargin) - pieceSize.y / 2
                                                  );

            if (p.x != -1) {
                foreach (Point bl in p.blocks) {
                    Transform tempBlock = Instantiate(
                        this.blockPrefabSets[blockType][colorStringtoIndex(p.color)],
                        new Vector3(
                                       emptyZone.x + (p.x + bl.x) * (blockSize + bgMargin) + blockSize / 2,
                                       emptyZone.y + (maxPieceY * blockSize + (maxPieceY - 1) * bgMargin) - (p.y + bl.y) * (blockSize + bgMargin) - blockSize / 2,
                                       0
                                   ), Quaternion.identity);

                    tempBlock.parent = piece.transform;
                    tempBlock.gameObject.AddComponent<BlockController>();

                    // Encodes piece number and block offset; onPieceDrop and its distance lookup
                    // parse and rebuild this exact pattern.
                    tempBlock.name = "bl-" + (k + 1) + "-" + bl.x + "-" + bl.y;
                }
            }
        }
    }

    // Update is called once per frame
    void Update() {

    }

    /// <summary>
    /// Checks only the upper bounds and occupancy of each block cell at origin (x, y) in the tray
    /// grid.
    /// </summary>
    private bool pieceIsGoodHere(Piece piece, bool[][] map, int x, int y) {
        foreach (Point p in piece.blocks) {
            if (x + p.x > map.Length - 1)
                return false;
            if (y + p.y > map[x + p.x].Length - 1)
                return false;
            if (map[x + p.x][y + p.y])
                return false;
        }
        return true;
    }

    /// <summary>
    /// Marks the piece's cells at its tray origin and raises maxPieceX/maxPieceY. It stops at the
    /// first out-of-range block, and Start calls it only after pieceIsGoodHere passed.
    /// </summary>
    private void fillMapWithPiece(Piece piece, bool[][] map) {
        if (piece.x == -1) {
            return;
        }

        for (int k = 0; k < piece.blocks.Count; k++) {
            Point bl = piece.blocks[k];
            int x = piece.x + bl.x;
            int y = piece.y + bl.y;

            if (x > map.Length - 1) {
                return;
            }
            if (y > map[x].Length - 1) {
                return;
            }

            if (maxPieceX < x) {
                maxPieceX = x;
            }

            if (maxPieceY < y) {
                maxPieceY = y;
            }

            map[x][y] = true;
        }

        return;
    }

    /// <summary>
    /// Maps a level color name to an index in a block prefab set; unmatched names give -1.
    /// </summary>
    private int colorStringtoIndex(string color) {
        switch (color) {
            case "orange":
                return 0;
            case "red":
                return 1;
            case "green":
                return 2;
            case "yellow":
                return 3;
            case "purple":
                return 4;
            case "blue":
                return 5;
            default:
                return -1;
        }
    }

    /// <summary>
    /// For each block child, collect every board cell its one-cell box overlaps, then search
    /// combinations for a placement that keeps the piece's shape.
    /// </summary>
    public void onPieceDrop(Transform pieceTransform, Vector3 firstPosition) {
        List<KeyValuePair<Point, List<Point>>> lst = new List<KeyValuePair<Point, List<Point>>>();

        Vector2 checkPointSize = new Vector2(blockSize + bgMargin, blockSize + bgMargin);

        for (int i = 0; i < pieceTransform.childCount; i++) {
            Transform block = pieceTransform.GetChild(i);
            // Only children named like bl-k-x-y are blocks; parts 2 and 3 are the block's offset
            // inside its piece.
            if (block.name.StartsWith("bl")) {
                string[] data = block.name.Split('-');
                Point blockPoint = new Point();
                blockPoint.x = int.Parse(data[2]);
                blockPoint.y = int.Parse(data[3]);

                List<Point> bgs = new List<Point>();

                // A zero direction makes the cast a pure overlap test; the box is one cell step
                // wide, so a block between cells can touch several bg cells.
                RaycastHit2D[] hits = Physics2D.BoxCastAll(block.position, checkPointSize, 0, Vector2.zero);
                for (int k = 0; k < hits.Length; k++) {
                    Transform hit = hits[k].transform;
                    if (hit.name.StartsWith("bg")) {
                        string[] hitData = hit.name.Split('-');
                        Point point = new Point();
                        point.x = int.Parse(hitData[1]);
                        point.y = int.Parse(hitData[2]);
                        bgs.Add(point);
                    }
                }
                lst.Add(new KeyValuePair<Point, List<Point>>(blockPoint, bgs));
            }
        }

        List<List<KeyValuePair<Point, Point>>> groups = new List<List<KeyValuePair<Point, Point>>>();

        // Seed with one empty combination so the first block extends it into one single-pair
        // combination per candidate.
        groups.Add(new List<KeyValuePair<Point, Point>>());

        for (int i = 0; i < lst.Count; i++) {
            Point key = lst[i].Key;
            List<Point> values = lst[i].Value;

            // A block over no board cell makes any placement impossible, so all combinations are
            // dropped.
            if (values.Count == 0) {
                groups.Clear();
                break;
            }

            var newCombos = new List<List<KeyValuePair<Point, Point>>>();
            // Cartesian product: with candidates {c1, c2} for block A and {c3} for block B, this
            // yields [(A,c1),(B,c3)] and [(A,c2),(B,c3)].
            foreach (var combination in groups) {
                if (combination.Count == i) {
                    foreach (Point p in values) {
                        var extended = new List<KeyValuePair<Point, Point>>(combination);
                        extended.Add(new KeyValuePair<Point, Point>(key, p));
                        newCombos.Add(extended);
                    }
                }
            }
            foreach (var c in newCombos) groups.Add(c);
            // Keeps only combinations that now cover blocks 0..i, discarding the shorter ones just
            // extended.
            groups.RemoveAll(listitem => listitem.Count != (i + 1));
        }

        int pieceNumber = int.Parse(pieceTransform.name.Split('#')[1]);

        List<List<KeyValuePair<Point, Point>>> right_groups = new List<List<KeyValuePair<Point, Point>>>();

        foreach (List<KeyValuePair<Point, Point>> group in groups) {

            if (group.Count == 0) {
                continue;
            }

            KeyValuePair<Point, Point> firstPair = group[0];

            // The offset from block coordinate to cell coordinate must match for every pair, so
            // the cells are a pure translation of the piece's shape.
            int dx = firstPair.Key.x - firstPair.Value.x;
            int dy = firstPair.Key.y - firstPair.Value.y;

            // A cell held by another piece rejects the group; cells already held by this same
            // piece are allowed, so a piece can shift over its old spot.
            if (map[firstPair.Value.x][firstPair.Value.y] != 0 && map[firstPair.Value.x][firstPair.Value.y] != pieceNumber) {
                continue;
            }

            bool good_group = true;
            for (int i = 1; i < group.Count; i++) {
                KeyValuePair<Point, Point> pair = group[i];
                if ((pair.Key.x - pair.Value.x) != dx) {
                    good_group = false;
                    break;
                }
                if ((pair.Key.y - pair.Value.y) != dy) {
                    good_group = false;
                    break;
                }

                if (map[pair.Value.x][pair.Value.y] != 0 && map[pair.Value.x][pair.Value.y] != pieceNumber) {
                    good_group = false;
                    break;
                }
            }

            if (good_group) {
                right_groups.Add(group);
            }
        }

        List<float> distSum = new List<float>();
        foreach (List<KeyValuePair<Point, Point>> group in right_groups) {
            float groupDist = 0;
            foreach (KeyValuePair<Point, Point> pair in group) {
                // Score is the sum of squared world distances from each block to its target cell,
                // found again through the object names.
                GameObject fromObj = GameObject.Find("bl-" + pieceNumber + "-" + pair.Key.x + "-" + pair.Key.y);
                GameObject toObj = GameObject.Find("bg-" + pair.Value.x + "-" + pair.Value.y);
                groupDist += Mathf.Pow(toObj.transform.position.x - fromObj.transform.position.x, 2) + Mathf.Pow(toObj.transform.position.y - fromObj.transform.position.y, 2);
            }
            distSum.Add(groupDist);
        }

        // The piece's old cells are released whether or not a new placement is found, so a drop
        // off the board leaves it unplaced.
        for (int i = 0; i < this.map.Length; i++) {
            for (int j = 0; j < this.map[i].Length; j++) {
                if (this.map[i][j] == pieceNumber) {
                    this.map[i][j] = 0;
                }
            }
        }

        if (right_groups.Count > 0) {
            float minDistSum = distSum[0];
            int index = 0;
            // Strict comparison keeps the earliest group on ties.
            for (int i = 1; i < right_groups.Count; i++) {
                if (distSum[i] < minDistSum) {
                    index = i;
                    minDistSum = distSum[i];
                }
            }

            KeyValuePair<Point, Point> firstPair = right_groups[index][0];
            GameObject fromFirstBlock = GameObject.Find("bl-" + pieceNumber + "-" + firstPair.Key.x + "-" + firstPair.Key.y);
            GameObject toFirstBg = GameObject.Find("bg-" + firstPair.Value.x + "-" + firstPair.Value.y);

            // Moving the whole piece by the first block's offset aligns every block, since all
            // pairs share the same grid offset.
            Vector3 dPos = toFirstBg.transform.position - fromFirstBlock.transform.position;
            dPos.z = 0;

            pieceTransform.position += dPos;
            // Sets the piece's z to -0.1.
            pieceTransform.position = new Vector3(pieceTransform.position.x, pieceTransform.position.y, -0.1f);

            foreach (var bg in right_groups[index]) {
                map[bg.Value.x][bg.Value.y] = pieceNumber;
            }

            // boardIsFull ends true only when no cell is 0, meaning the puzzle is solved.
            bool boardIsFull = true;
            for (int i = 0; i < map.Length; i++) {
                for (int j = 0; j < map[i].Length; j++) {
                    if (map[i][j] == 0) {
                        boardIsFull = false;
                        break;
                    }
                }
                if(!boardIsFull) {
                    break;
                }
            }

            if (boardIsFull) {
                Debug.Log("Hooraaa!!!!");
                RequestInterstitial();
                Winner.puzzleHasSolved = true;
                PlaySound.Win();
                

                counterEasy = PlayerPrefs.GetInt("CounterEasy",0);
                // Defaults 0, 48 and 96 are the first level of each band: easy 0-47, normal 48-95,
                // hard 96-143.
                counterNormal = PlayerPrefs.GetInt("CounterNormal", 48);
                counterHard = PlayerPrefs.GetInt("CounterHard", 96);
                Debug.Log(counterEasy);
                // Advances only when the solved level is at or past the band counter; with
                // counterEasy 5, solving level 5 stores lock 5 and counter 6, while level 3
                // changes nothing.
                if ((nextlvl >= counterEasy) && (nextlvl<48))
                {
                    Winner.easyLvlLock = nextlvl;
                    counterEasy += 1;
                    PlayerPrefs.SetInt("CounterEasy", counterEasy);
                    PlayerPrefs.SetInt("EasyLevelLock", Winner.easyLvlLock);
                }
                if ((nextlvl >= counterNormal) && (nextlvl < 96))
                {
                    Debug.Log(nextlvl);
                    Winner.normalLvlLock = nextlvl;
                    counterNormal += 1;
                    PlayerPrefs.SetInt("CounterNormal", counterNormal);
                    PlayerPrefs.SetInt("NormalLevelLock", Winner.normalLvlLock);
                }
                if ((nextlvl >= counterHard) && (nextlvl<144))
                {
                    Winner.hardLvlLock = nextlvl;
                    counterHard += 1;
                    PlayerPrefs.SetInt("CounterHard", counterHard);
                    PlayerPrefs.SetInt("HardLevelLock", Winner.hardLvlLock);
                }

            }
            // Played after every successful snap, including the winning one.
            PlaySound.Play();
        }
    }
    /// <summary>
    /// Any previous ad object is destroyed before a new one replaces it; the ad is shown from
    /// HandleOnAdLoaded once loading completes, not here.
    /// </summary>
    private void RequestInterstitial()
    {
        string adUnitId = "ca-app-pub-0000000000000000/0000000000";
        if (this.interstitial != null)
            this.interstitial.Destroy();
        this.interstitial = new InterstitialAd(adUnitId);

        AdRequest request = new AdRequest.Builder().Build();
        this.interstitial.OnAdLoaded += HandleOnAdLoaded;
        // Load the interstitial with the request.
        this.interstitial.LoadAd(request);
    }
    /// <summary>
    /// Load callback for the ad created in RequestInterstitial; it shows the ad immediately.
    /// </summary>
    public void HandleOnAdLoaded(object sender, EventArgs e)
    {
        Debug.Log("Handle");
        this.interstitial.Show();
    }
    private InterstitialAd interstitial;
}
