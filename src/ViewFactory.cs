/*
 * Builds views for board models through static methods that depend on the single instance stored
 * in Awake, so a ViewFactory must have woken before any of them is called. Awake registers the
 * candy prefabs with the shared ObjectsPool once, using paths built from each CandyColors name,
 * and then maps cell model types to inspector prefabs. CreateCandyView(ICandy) picks a helper by
 * runtime type. Pooled candies come from CreateCandyView(folder, name), whose path must match the
 * registered one, while fruits, cells, status sprites and clamber targets are freshly
 * instantiated.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

/*
 * This class create new candy views
 */
public class ViewFactory : MonoBehaviour
{
    /// <summary>
    /// These counts are passed to ObjectsPool.AddObjectToPool for each prefab. The colored kinds
    /// apply once per CandyColors value, and the twist value is used for both the vertical and the
    /// horizontal prefab.
    /// </summary>
    private const int OrdinaryCandyPoolSize = 5;
    private const int CrossCandyPoolSize = 1;
    private const int TwistCandyPoolSize = 1;
    private const int JockerCandyPoolSize = 1;
    private const int BeeCandyPoolSize = 1;
    private const int BombCandyPoolSize = 0;
    private const int BowCandyPoolSize = 0;
	private const int FillerWellCandyPoolSize = 0;
	private const int ClamberCandyPoolSize = 0;

	private const int UncoloredCandyPoolSize = 0;
	private const int UncoloredUpgradedCandyPoolSize = 0;


    public GameObject BlackberryView;
    public GameObject WatermelonView;

	public GameObject FillerCell;
    public GameObject JellyCell;
    public GameObject StarJellyCell;
    public GameObject LockedCell;
    public GameObject IceCell;
    public GameObject PopcornCell;
    public GameObject PopcornPecsCell;
    public GameObject GumCell;
    public GameObject SpawnPointCell;
    public GameObject BasketCell;
    public GameObject CannonCell;
    public GameObject PortalIn;
    public GameObject PortalOut;
    public GameObject BonusTimeView;
	public GameObject ClamberTargetView;

    /// <summary>
    /// Maps a cell model type to the inspector prefab that CreateCellView instantiates; a type
    /// missing here gets no view unless it is handled earlier, as CrystalCell is.
    /// </summary>
    private readonly Dictionary<Type, GameObject> _prefabsByType = new Dictionary<Type, GameObject>();

    private static ViewFactory _instance;
    /// <summary>
    /// Because it is static, the flag outlives this component: a later ViewFactory's Awake skips
    /// pool registration but still replaces _instance and builds its own prefab dictionary.
    /// </summary>
    public static bool ObjectsPoolInited = false;
   
    void Awake()
    {
        _instance = this;

        // Pool registration runs first. InitPrefabsDictionary uses Add, which throws on a
        // duplicate key, but each instance starts with an empty dictionary.
        InitializeObjectsPool();
		InitPrefabsDictionary();
    }

    void OnDestroy()
    {
        // After this, every static creator that reads _instance throws a NullReferenceException
        // until another ViewFactory wakes.
        _instance = null;
    }



    void InitializeObjectsPool()
    {
        if (ObjectsPoolInited)
        {
            return;
        }

        ObjectsPool pool = ObjectsPool.Instance;

        Array colors = Enum.GetValues(typeof(CandyColors));

        // For a color named X this registers paths such as Prefabs/Candy/Ordinary/OrdinaryXCandy
        // and Prefabs/Candy/Clambers/XClamber, and these strings must equal what the Create
        // helpers build from candy.Color.
        foreach (object c in colors)
        {
            string colorName = c.ToString();
                                             //Ordinary Candy
            string ordinaryPrefabPath = "Prefabs/Candy/Ordinary/Ordinary" + colorName + "Candy";
            pool.AddObjectToPool(ordinaryPrefabPath, OrdinaryCandyPoolSize,null,ClearCandy,true);

            //Cross Candy
            string crossPrefabPath = "Prefabs/Candy/Cross/Cross" + colorName + "Candy";
            // Cross candies get ClearCrossCandy instead of ClearCandy, which adds a reset of child
            // scales.
            pool.AddObjectToPool(crossPrefabPath, CrossCandyPoolSize, null, ClearCrossCandy, true);


            //Twist Candy
            string takaPrefabPath = "Prefabs/Candy/TwistVertical/Twist" + colorName + "Candy";
            string powerPrefabPath = "Prefabs/Candy/TwistHorisontal/Twist" + colorName + "Candy";
            pool.AddObjectToPool(takaPrefabPath, TwistCandyPoolSize, null, ClearCandy, true);
            pool.AddObjectToPool(powerPrefabPath, TwistCandyPoolSize, null, ClearCandy, true);


            //Bee Candy
            string beePrefabPath = "Prefabs/Candy/Bee/Bee" + colorName + "Candy";
            pool.AddObjectToPool(beePrefabPath, BeeCandyPoolSize, null, ClearCandy, true);

            //Bomb Candy
            string bombPrefabPath = "Prefabs/Candy/Bomb/Bomb" + colorName + "Candy";
            pool.AddObjectToPool(bombPrefabPath, BombCandyPoolSize, null, ClearCandy, true);

            //Filler well Candy
            string fillerWellPrefabPath = "Prefabs/Candy/FillerWell/" + colorName + "FillerWell";
            pool.AddObjectToPool(fillerWellPrefabPath, FillerWellCandyPoolSize, null, ClearCandy, true);

			// Clamber Candy
			string clamberPrefabPath = "Prefabs/Candy/Clambers/" + colorName + "Clamber";
			pool.AddObjectToPool(clamberPrefabPath, ClamberCandyPoolSize, null, ClearCandy, true);

			//Uncolored Candy
			string uncoloredPrefabPath = "Prefabs/Candy/Uncolored/Uncolored" + colorName + "Candy";
			pool.AddObjectToPool(uncoloredPrefabPath, UncoloredCandyPoolSize, null, ClearCandy, true);
        }

        //Jocker Candy
        string jockerPrefabPath = "Prefabs/Candy/Jocker/JockerCandy";
        // Jocker, bow and the plain uncolored prefab do not depend on color, so each is registered
        // once outside the loop. Only jocker also passes a callback, which resets its scale to
        // one.
        pool.AddObjectToPool(jockerPrefabPath, JockerCandyPoolSize, (go) => { go.transform.localScale = Vector3.one; }, ClearCandy, true);

        //Bow Candy
        string bowPrefabPath = "Prefabs/Candy/Bow/BowCandy";
        pool.AddObjectToPool(bowPrefabPath, BowCandyPoolSize, null, ClearCandy, true);

		//Uncolored Candy
		string uncoloredPrefabPath2 = "Prefabs/Candy/Uncolored/UncoloredCandy";
		pool.AddObjectToPool(uncoloredPrefabPath2, UncoloredUpgradedCandyPoolSize, null, ClearCandy, true);

        
        ObjectsPoolInited = true;
    }

    void ClearCrossCandy(GameObject go)
    {
        ClearCandy(go);
        var obj = go.transform;
        // Only direct children are reset; deeper descendants keep their scale.
        for (int i = 0; i < obj.childCount; ++i)
        {
            obj.GetChild(i).localScale = Vector3.one;
        }
    }

    void ClearCandy(GameObject go)
    {
        // Disables every UITweener on the root and drops its finish listeners, so a reused candy
        // cannot fire a listener added during its previous use.
        Array.ForEach(go.GetComponents<UITweener>(), (tweener) => {
            tweener.enabled = false;
            tweener.onFinished.Clear();
        });

        if (go.GetComponent<Animation>() != null)
        {
            go.GetComponent<Animation>().Stop();
        }

        // GetComponentsInChildren also returns the root's own Animation, so every Animation in the
        // hierarchy is stopped.
        Array.ForEach(go.GetComponentsInChildren<Animation>(), (a) => a.Stop());

        // The root must carry a BaseCandyView; without one this line throws.
        go.GetComponent<BaseCandyView>().Clear();
    }

	void InitPrefabsDictionary()
	{
		_prefabsByType.Add(typeof(BlackberryFruit), BlackberryView);
		_prefabsByType.Add(typeof(WatermelonFruit), WatermelonView);
		_prefabsByType.Add(typeof(FillerCell), FillerCell);
		_prefabsByType.Add(typeof(JellyCell), JellyCell);
		_prefabsByType.Add(typeof(StarJellyCell), StarJellyCell);
		_prefabsByType.Add(typeof(LockedCell), LockedCell);
		_prefabsByType.Add(typeof(IceCell), IceCell);
		_prefabsByType.Add(typeof(PopcornCell), PopcornCell);
		_prefabsByType.Add(typeof(GumCell), GumCell);
		_prefabsByType.Add(typeof(PopcornPecsCell), PopcornPecsCell);
		_prefabsByType.Add(typeof(CannonCell), CannonCell);

	}

    private static BaseCandyView CreateFruitCandyView(IFruit fruit)
    {
        // Fruits are not pooled: each call instantiates a fresh copy, and any IFruit other than
        // these two gives null.
        if(fruit is BlackberryFruit)
        {
            return Instantiate(_instance.BlackberryView).GetComponent<BaseCandyView>();
        }
        else if(fruit is WatermelonFruit)
        {
            return Instantiate(_instance.WatermelonView).GetComponent<BaseCandyView>();
        }
        else
        {
            return null;
        }
    }

    private static BaseCandyView CreateBowCandyView()
    {
        return CreateCandyView("Bow/", "BowCandy");
    }

    //Create candy from pool
    private static BaseCandyView CreateCandyView(string folder, string prefabName)
    {
        // The path is Prefabs/Candy/ plus folder plus prefabName; for example, (Jocker/,
        // JockerCandy) gives Prefabs/Candy/Jocker/JockerCandy, the same path registered in
        // InitializeObjectsPool.
        GameObject obj = ObjectsPool.Instance.GetObject("Prefabs/Candy/"+ folder + prefabName, true);
        // Scale and rotation are reset because a pooled object may come back with values left over
        // from its previous use.
        obj.transform.localScale = Vector3.one;
        obj.transform.eulerAngles = Vector3.zero;
        obj.name = prefabName;

        return obj == null ? null : obj.GetComponent<BaseCandyView>();
    }

    private static BaseCandyView CreateJockerCandyView()
    {
        return CreateCandyView("Jocker/", "JockerCandy");
    }

    private static BaseCandyView CreateTwistCandyView(TwistCandy candy)
    {
        // Vertical selects TwistVertical/, and every other Disposition value selects
        // TwistHorisontal/.
        return CreateCandyView(candy.Disposition == Disposition.Vertical ? "TwistVertical/" : "TwistHorisontal/"
            , "Twist" + candy.Color+"Candy");
    }


    private static BaseCandyView CreateOrdinaryCandyView(OrdynaryCandy candy)
    {
        BaseCandyView view = CreateCandyView("Ordinary/", "Ordinary" + candy.Color + "Candy");
        // The view must be an OrdynaryCandyView; a freshly instantiated BonusTimeView prefab is
        // attached to it through AddAdditionalView.
        if(candy.WithBonusTime)
        {
            (view as OrdynaryCandyView).AddAdditionalView(Instantiate(_instance.BonusTimeView));
        }
        return view;
    }

    private static BaseCandyView CreateCrossCandyView(CrossCandy candy)
    {
        return CreateCandyView("Cross/", "Cross" + candy.Color + "Candy");
    }

    private static BaseCandyView CreateBeeCandyView(BeeCandy candy)
    {
        return CreateCandyView("Bee/", "Bee" + candy.Color + "Candy");
    }

    private static BaseCandyView CreateBombCandyView(BombCandy candy)
    {
        BombCandyView view = CreateCandyView("Bomb/", "Bomb" + candy.Color + "Candy") as BombCandyView;
        // The cast needs the bomb prefab to carry a BombCandyView, and the view then takes the
        // model's timer value.
        view.SetTimer(candy.Timer);

        return view;
    }

    private static BaseCandyView CreateFillerWellCandy(FillerWellCandy candy)
    {
        return CreateCandyView("FillerWell/", candy.Color + "FillerWell");
    }

    private static BaseCandyView CreateClamberCandy(ClamberCandy candy)
    {
        return CreateCandyView("Clambers/", candy.Color + "Clamber");
    }

	private static BaseCandyView CreateUncoloredCandy(UncoloredCandy candy)
	{
		// The candy argument is ignored: every UncoloredCandy maps to the single color-independent
		// prefab, while the upgraded kind uses a per-color one.
		return CreateCandyView("Uncolored/", "UncoloredCandy");
	}

	private static BaseCandyView CreateUncoloredUpgradedCandy(UncoloredCandyUpgraded candy)
	{
		return CreateCandyView("Uncolored/", "Uncolored" + candy.Color + "Candy");
	}

    public static BaseCandyView CreateCandyView(ICandy candy)
    {
        // The checks run top to bottom and the first matching type wins, so if one listed candy
        // class derives from another, its position decides which helper it gets.
        if (candy is IFruit)
        {
            return CreateFruitCandyView(candy as IFruit);
        }
        else if (candy is JockerCandy)
        {
            return CreateJockerCandyView();
        }
        else if (candy is TwistCandy)
        {
            return CreateTwistCandyView(candy as TwistCandy);
        }
        else if (candy is CrossCandy)
        {
            return  CreateCrossCandyView(candy as CrossCandy);
        }
        else if (candy is BeeCandy)
        {
            return CreateBeeCandyView(candy as BeeCandy);
        }
        else if (candy is BombCandy)
        {
            return CreateBombCandyView(candy as BombCandy);
        }
        else if (candy is OrdynaryCandy)
        {
            return CreateOrdinaryCandyView(candy as OrdynaryCandy);
        }
        else if (candy is BowCandy)
        {
            return CreateBowCandyView();
        }
        else if (candy is FillerWellCandy)
        {
            return CreateFillerWellCandy(candy as FillerWellCandy);
        }
        else if (candy is ClamberCandy)
        {
            return CreateClamberCandy(candy as ClamberCandy);
        }
		else if (candy is UncoloredCandy)
		{
			return CreateUncoloredCandy(candy as UncoloredCandy);
		}
		else if (candy is UncoloredCandyUpgraded)
		{
			return CreateUncoloredUpgradedCandy(candy as UncoloredCandyUpgraded);
		}
        else
        {
            // Unknown types are logged and give null, so callers must handle a missing view.
            Debug.LogError("Can't create candy with type: " + candy);
            return null;
        }
    }
	public static BaseCellView CreateCellView(ICell cell)
	{
		// If cell is crystal then develop path to prefab
		if (cell is CrystalCell)
			return ((UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Cell/Crystal/" + (cell as CrystalCell).Color + "CrystalCell"))) as GameObject).GetComponent<BaseCellView>();

		// Types missing from _prefabsByType return null without instantiating anything.
		if (!_instance._prefabsByType.ContainsKey(cell.GetType()))
			return null;

		GameObject go = GameObject.Instantiate(_instance._prefabsByType[cell.GetType()]);

		if (cell is GumCell)
		{
			var gumCell = cell as GumCell;
			go.GetComponent<GumCellView>().InitGumView(gumCell.ChildIndex);

			// Only the top piece of a gum cell starts active; the other pieces are created
			// inactive.
			go.SetActive(gumCell.IsTop);
		}

		if (cell is LockedCell)
		{
			var lockedCell = (cell as LockedCell);
			go.GetComponent<LockCellView>().InitLockedCellView(lockedCell.CurrentLifeIndex);
			// The view starts active only at full life: with StartLifes 3 and CurrentLifeIndex 2,
			// it is created inactive.
			go.SetActive(lockedCell.CurrentLifeIndex == lockedCell.StartLifes);
		}

        if (cell is CannonCell)
        {
            var cannonCell = (cell as CannonCell);
            var cannonCellView = go.GetComponent<CannonCellView>();
            cannonCellView.InitCannonView(cannonCell.LockStage);
        }

		if (cell is FillerCell)
		{
			int fillerType = (cell as FillerCell).FillerTypeIndex;
			go.GetComponent<FillerCellView>().InitCellView(fillerType);
		}

		return go == null ? null : go.GetComponent<BaseCellView>();
	}

    public static void AddCellStatusSprites(Transform parent, FreeCell cell)
    {
        // Each flag set on the cell adds its own child, so one cell can carry several markers.
        // Portals sit at z -3.5, while spawn points and baskets sit at -2.
        InitCellIfNeed(cell.IsSpawnPoint, _instance.SpawnPointCell, parent, "SpawnPoint", -2f);
        InitCellIfNeed(cell.IsFruitsBasket, _instance.BasketCell, parent, "Basket", -2f);
        InitCellIfNeed(cell.IsPortalIn, _instance.PortalIn, parent, "PortalIn", -3.5f);
        InitCellIfNeed(cell.IsPortalOut, _instance.PortalOut, parent, "PortalOut", -3.5f);
    }

    private static void InitCellIfNeed(bool property, GameObject prefab, Transform parent, string spriteName, float deltaZ = -2f)
    {
        if (!property)
            return;

        GameObject spriteGo = Instantiate(prefab);
        // Assigning parent keeps the world position, so localPosition is set afterwards to place
        // the sprite at the parent's origin, offset only in z.
        spriteGo.transform.parent = parent;
        spriteGo.transform.localPosition = new Vector3(0,0, deltaZ);
        spriteGo.transform.name = spriteName;
    }

	public static ClamberTargetView CreateClambersTargetView()
	{
		// Each call creates a new, unpooled instance named ClamberTarget.
		GameObject go = GameObject.Instantiate(_instance.ClamberTargetView);
		go.name = "ClamberTarget";

        return go.GetComponent<ClamberTargetView>();
	}
}
