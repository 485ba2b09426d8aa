using UnityEngine;

/// <summary>
/// Category button; hides its item-count frame when the category holds a single item.
/// </summary>
public class CategoryItem : MonoBehaviour {

	public string CategoryID { get; set; }

	void Start()
	{
		for (int i = 0; i < new StoreAsset().GetCategories().Length; i++)
		{
			// if category has only one item - turn off Item frame to show only icon
			if (new StoreAsset().GetCategories()[i].Name == CategoryID && new StoreAsset().GetCategories()[i].GoodItemIds.Count == 1)
			{
				transform.GetChild(1).gameObject.SetActive(false);
			}
		}
	}

	public void SetSelectedCategory()
	{
		if(CategoryID == StoreAsset.PowerUps_Category.Name)
		{
			// Opening power-ups resets the ignored-bonus counter used by
			// GarageController.ButtonStart.
			GarageController.ResetBonusIgnoredCounter();
		}
		GameStaticExtensions.Play(GameExtensions.instance.ClickSound, true);

		CategoryController.ChangeCategory(StoreAsset.GetCategoryByName(CategoryID));
	}
}
