using UnityEngine;
using UnityEngine.UI;

public class ScrollViewSizer
{
	[Zenject.Inject]
	public ScrollViewSizer()
	{
	}
	
	/// <summary>
	/// Sets the content height from its child count so the scroll view fits the grid.
	/// </summary>
	public void SetHeight(Transform aContentBox, int aItemsPerRow)
	{
		GridLayoutGroup gridLayout = aContentBox.GetComponent<GridLayoutGroup>();

		if (gridLayout == null)
		{
			Debug.LogError("Cannot set height of content. Please attach a GridLayoutGroup Component to it");
			return;
		}

		int childCount = aContentBox.transform.childCount;
		
		// Multiplies the row count, rounded up, by cell height plus spacing; 10 children of 100
		// height with 10 spacing at 2 per row gives 550. aItemsPerRow of zero gives infinity.
		float rows = Mathf.Ceil((float)childCount / aItemsPerRow);
		float height = (gridLayout.cellSize.y + gridLayout.spacing.y) * rows;

		RectTransform rTrans = aContentBox.GetComponent<RectTransform>();
		rTrans.sizeDelta = new Vector2(rTrans.sizeDelta.x, height);
	}
}
