/*
 * Draws the edge sprites around a single filler tile. Awake measures the tile and stores, for each
 * of its four corners, a local anchor and a z rotation for every sprite shape that corner can
 * show. UpdateBorders receives one status per corner, from FillersBorderCalc via
 * FillersViewBuilder. Each corner keeps its current status and child sprite. It destroys and
 * re-instantiates that sprite only when its status changes. The corner records are built in Awake,
 * so UpdateBorders must not run before Awake.
 */
using UnityEngine;

public class FillerBorder : MonoBehaviour, IFillerBordersSpritesProvider
{
    /// <summary>
    /// The prefabs below are cloned by each corner through the IFillerBordersSpritesProvider
    /// interface, not used directly by this class.
    /// </summary>
    [SerializeField]
    private GameObject _cornerOuter;
    [SerializeField]
    private GameObject _conerInner;
    [SerializeField]
    private GameObject _lineVertical;

    /// <summary>
    /// Becomes the z of every anchor, which places border sprites at this local depth on the tile.
    /// </summary>
    public float BordersDeltaDepth = -0.1f;

    /// <summary>
    /// One record per corner, each owning at most one live border sprite at a time.
    /// </summary>
    private AllocatedFillerBorderInfo _leftTopBorder;
    private AllocatedFillerBorderInfo _rightTopBorder;
    private AllocatedFillerBorderInfo _leftBottomBorder;
    private AllocatedFillerBorderInfo _rigthBottomBorder;

    private void Awake()
    {
        // Anchors come from the renderer's world bounds, divided by the tile's scale at Awake so
        // they are local positions on the tile edges.
        Vector3 size = GetComponent<Renderer>().bounds.size;
        Vector3 scale = transform.lossyScale;
        // Example: world width 2 with lossyScale.x 0.5 gives a local width of 4, so halfWidth is
        // 2. The absolute value keeps anchors on the correct side when the tile is mirrored.
        var halfWidth = size.x / Mathf.Abs(scale.x) / 2;
        var halfHeight = size.y / Mathf.Abs(scale.y) / 2;

        // Outer and inner corner anchors sit on the tile's corner point. Line anchors sit either
        // at that corner or at the middle of an edge, and the angles turn the shared prefabs to
        // face this corner.
        _leftTopBorder = new AllocatedFillerBorderInfo(this,
            cornerOuterAnchor: new Vector3(-halfWidth, halfHeight, BordersDeltaDepth),
            cornerOuterAngle: 0,
            cornerInnerAnchor: new Vector3(-halfWidth, halfHeight, BordersDeltaDepth),
            conerInnerAngle: 180,
            verticalLineAnchor: new Vector3(-halfWidth, halfHeight, BordersDeltaDepth),
            verticalLineAngle: 0,
            horizontalLineAnchor: new Vector3(0, halfHeight, BordersDeltaDepth),
            horizontalLineAngle: 270);
        _rightTopBorder = new AllocatedFillerBorderInfo(this,
            cornerOuterAnchor: new Vector3(halfWidth, halfHeight, BordersDeltaDepth),
            cornerOuterAngle: 270,
            cornerInnerAnchor: new Vector3(halfWidth, halfHeight, BordersDeltaDepth),
            conerInnerAngle: 90,
            verticalLineAnchor: new Vector3(halfWidth, 0, BordersDeltaDepth),
            verticalLineAngle: 180,
            horizontalLineAnchor: new Vector3(halfWidth, halfHeight, BordersDeltaDepth),
            horizontalLineAngle: 270);
        _leftBottomBorder = new AllocatedFillerBorderInfo(this,
            cornerOuterAnchor: new Vector3(-halfWidth, -halfHeight, BordersDeltaDepth),
            cornerOuterAngle: 90,
            cornerInnerAnchor: new Vector3(-halfWidth, -halfHeight, BordersDeltaDepth),
            conerInnerAngle: 270,
            verticalLineAnchor: new Vector3(-halfWidth, 0, BordersDeltaDepth),
            verticalLineAngle: 0,
            horizontalLineAnchor: new Vector3(-halfWidth, -halfHeight, BordersDeltaDepth),
            horizontalLineAngle: 90);
        _rigthBottomBorder = new AllocatedFillerBorderInfo(this,
            cornerOuterAnchor: new Vector3(halfWidth, -halfHeight, BordersDeltaDepth),
            cornerOuterAngle: 180,
            cornerInnerAnchor: new Vector3(halfWidth, -halfHeight, BordersDeltaDepth),
            conerInnerAngle: 0,
            verticalLineAnchor: new Vector3(halfWidth, -halfHeight, BordersDeltaDepth),
            verticalLineAngle: 180,
            horizontalLineAnchor: new Vector3(0, -halfHeight, BordersDeltaDepth),
            horizontalLineAngle: 90);
    }

    public GameObject CornerOuter
    {
        get
        {
            return _cornerOuter;
        }
    }

    public GameObject ConerInner
    {
        get
        {
            return _conerInner;
        }
    }

    public GameObject LineVertical
    {
        get
        {
            return _lineVertical;
        }
    }

    /// <summary>
    /// Explicit interface member that hands the MonoBehaviour's transform to the corner records,
    /// which parent new sprites under it.
    /// </summary>
    Transform IFillerBordersSpritesProvider.transform
    {
        get
        {
            return base.transform;
        }
    }

    /// <summary>
    /// Each corner compares the new status with its stored one, so calling this again with the same
    /// info creates and destroys nothing.
    /// </summary>
    public void UpdateBorders(FillerBorderInfo borderInfo)
    {
        _leftTopBorder.UpdateBorder(borderInfo.LeftTopBorder);
        _rightTopBorder.UpdateBorder(borderInfo.RightTopBorder);
        _leftBottomBorder.UpdateBorder(borderInfo.LeftBottomBorder);
        _rigthBottomBorder.UpdateBorder(borderInfo.RightBottomBorder);
    }

    /// <summary>
    /// Per-corner state: where and how to place each possible sprite, plus the status and sprite
    /// currently shown.
    /// </summary>
    private class AllocatedFillerBorderInfo
    {
        public IFillerBordersSpritesProvider SpritesProvider;
        public FillerBorderStatus BorderStatus;
        public GameObject ChildSprite;
        public Vector3 CornerOuterAnchor;
        public Vector3 CornerInnerAnchor;
        public Vector3 VerticalLineAnchor;
        public Vector3 HorizontalLineAnchor;
        public float CornerOuterAngle;
        public float ConerInnerAngle;
        public float VerticalLineAngle;
        public float HorizontalLineAngle;

        /// <summary>
        /// Every argument after the first is optional, but all four FillerBorder corners pass every
        /// anchor and angle explicitly.
        /// </summary>
        public AllocatedFillerBorderInfo(IFillerBordersSpritesProvider spritesProvider, Vector3 cornerOuterAnchor, float cornerOuterAngle=0, Vector3 cornerInnerAnchor = default(Vector3), float conerInnerAngle=0, Vector3 verticalLineAnchor = default(Vector3), float verticalLineAngle=0, Vector3 horizontalLineAnchor = default(Vector3), float horizontalLineAngle=0)
        {
            CornerOuterAnchor = cornerOuterAnchor;
            CornerInnerAnchor = cornerInnerAnchor;
            VerticalLineAnchor = verticalLineAnchor;
            HorizontalLineAnchor = horizontalLineAnchor;
            SpritesProvider = spritesProvider;
            CornerOuterAngle = cornerOuterAngle;
            ConerInnerAngle = conerInnerAngle;
            VerticalLineAngle = verticalLineAngle;
            HorizontalLineAngle = horizontalLineAngle;
        }


        public void UpdateBorder(FillerBorderStatus borderStatus)
        {
            // BorderStatus starts at the enum's default value, so a first request for that same
            // value leaves the corner empty.
            if (borderStatus == BorderStatus)
            {
                return;
            }

            if (ChildSprite != null)
            {
                // Removal goes through the FillerBorderCellView component, so every border prefab
                // must carry one, or GetComponent returns null and this call throws.
                ChildSprite.GetComponent<FillerBorderCellView>().Destroy();
            }

            SetBorderSprite(borderStatus);
            BorderStatus = borderStatus;
        }

        /// <summary>
        /// Replaces ChildSprite for every named status; None just clears the reference because the
        /// old sprite was already destroyed in UpdateBorder.
        /// </summary>
        private void SetBorderSprite(FillerBorderStatus borderStatus)
        {
            switch (borderStatus)
            {
                case FillerBorderStatus.None:
                    ChildSprite = null;
                    break;
                case FillerBorderStatus.ConerInner:
                    ChildSprite = Object.Instantiate(SpritesProvider.ConerInner);
                    // Parenting comes before the position is set, so the anchor is read in the
                    // tile's local space; eulerAngles sets a world rotation, independent of how
                    // the tile is rotated.
                    ChildSprite.transform.parent = SpritesProvider.transform; ;
                    ChildSprite.transform.eulerAngles = new Vector3(0, 0, ConerInnerAngle);
                    ChildSprite.transform.localPosition = CornerInnerAnchor;
                    break;
                case FillerBorderStatus.CornerOuter:
                    ChildSprite = Object.Instantiate(SpritesProvider.CornerOuter);
                    ChildSprite.transform.parent = SpritesProvider.transform;
                    ChildSprite.transform.eulerAngles = new Vector3(0, 0, CornerOuterAngle);
                    ChildSprite.transform.localPosition = CornerOuterAnchor;
                    break;
                case FillerBorderStatus.VerticalLine:
                    ChildSprite = Object.Instantiate(SpritesProvider.LineVertical);
                    ChildSprite.transform.parent = SpritesProvider.transform;
                    ChildSprite.transform.eulerAngles = new Vector3(0, 0, VerticalLineAngle);
                    ChildSprite.transform.localPosition = VerticalLineAnchor;
                    break;
                case FillerBorderStatus.HorizontalLine:
                    // The horizontal line reuses the vertical line prefab, turned by
                    // HorizontalLineAngle, which is 270 or 90 depending on the corner.
                    ChildSprite = Object.Instantiate(SpritesProvider.LineVertical);
                    ChildSprite.transform.parent = SpritesProvider.transform;
                    ChildSprite.transform.eulerAngles = new Vector3(0, 0, HorizontalLineAngle);
                    ChildSprite.transform.localPosition = HorizontalLineAnchor;
                    break;
                default:
                    break;
            }
        }
    }
}
