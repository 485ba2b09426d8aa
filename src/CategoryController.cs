/*
 * Holds the active store category and the shown item index in statics, and builds one button per
 * category. ChangeCategory sets the category, which resets the index to 0. It then loads that
 * category's items into StoreController.currentItems, shows the first item and raises
 * OnCategoryChanged. Changing activeItemIndex makes StoreController show that item. SelectItem
 * writes the index back only when it differs, so the two calls do not loop.
 */
using UnityEngine;
using UnityEngine.UI;
using Soomla.Store;

public class CategoryController : MonoBehaviour {
	public static CategoryController Instance = null;

	public GameObject CategoryItemPrefab;

	private static VirtualCategory _activeCategory = null;
	public static VirtualCategory activeCategory
	{
		get
		{
			return _activeCategory;
		}
		set
		{
			if (_activeCategory != value )
			{
				_activeCategory = value;
			}
			activeItemIndex = 0;
		}
	}

	private static int _activeItemIndex = 0;
	public static int activeItemIndex {
		get{
			return (_activeItemIndex >= 0 && _activeItemIndex <= activeCategory.GoodItemIds.Count) ? _activeItemIndex : 0;
		}
		set{
			int oldIndex = _activeItemIndex;
			// The index wraps at both ends. With 4 items, -1 becomes 3 and 4 becomes 0.
			if(value >= 0 && value <= activeCategory.GoodItemIds.Count-1)
				_activeItemIndex = value;
			else if(value < 0)
				_activeItemIndex = activeCategory.GoodItemIds.Count-1;
			else{
				_activeItemIndex = 0;
			}

			if(_activeItemIndex != oldIndex)
				StoreController.instance.SelectItem(activeCategory, _activeItemIndex);
		}
	}

	/// <summary>
	/// Set when the power-ups category is opened. GarageController reads it to count starts that
	/// skipped power-ups.
	/// </summary>
	public static bool wasPowerupsSelected {get; private set;}


	public delegate void CategoryEventsHandler(VirtualCategory c);
	public static event CategoryEventsHandler OnCategoryChanged;

	void Awake()
	{
		Instance = this;
		wasPowerupsSelected = false;
	}

	void Start()
	{
		LoadCategoryButtons ();
	}

	public static void ChangeCategory(VirtualCategory newCategory)
	{
		activeCategory = newCategory;
		StoreController.currentItems = StoreAsset.GetCategoryItems(newCategory);
		StoreController.instance.SelectItem(activeCategory, 0);
		if (newCategory.Name == StoreAsset.PowerUps_Category.Name)
			wasPowerupsSelected = true;

		if (OnCategoryChanged != null)
			OnCategoryChanged(newCategory);

	}

	void LoadCategoryButtons()
	{
		int categoriesCount = new StoreAsset ().GetCategories ().Length;
		//preload category buttons
		for(int i = 0; i < categoriesCount; i++)
		{
			GameObject item = Instantiate(CategoryItemPrefab);
			item.transform.SetParent(transform, false);

			VirtualCategory category = new StoreAsset().GetCategories()[i];
			item.GetComponentInChildren<Image>().sprite = category.CategoryImage;
			item.GetComponentInChildren<Text>().text = category.GoodItemIds.Count.ToString();

			item.GetComponent<CategoryItem>().CategoryID = category.Name;

			Vector2 minAnchor = Vector2.zero;
			Vector2 maxAnchor = Vector2.zero;
			float anchorMinUnit = (categoriesCount / 2) * 0.25f +  i;

			minAnchor.x = (anchorMinUnit) * ((categoriesCount / 2) * 0.1f);
			minAnchor.y = 0;

			maxAnchor.y = 1;
			maxAnchor.x = minAnchor.x + (categoriesCount / 2) * 0.1f;

			item.GetComponent<RectTransform>().anchorMin = minAnchor;
			item.GetComponent<RectTransform>().anchorMax = maxAnchor;
		}


	}
}
