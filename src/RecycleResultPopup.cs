/*
 * Shows recycling results as icon cells in a grid. AddCells first merges entries with the same
 * Key, keeping the first ItemData object and adding later quantities into its Qty, so the caller's
 * objects are changed. It then instantiates one ResourceCell per merged item under the grid, takes
 * the icon from the item config, and returns the merged list.
 */
using UnityEngine;
using System.Collections.Generic;

public class RecycleResultPopup : BasicPopup
{
    [SerializeField]
    protected ResourceCell rawCellPrefab;
    [SerializeField]
    protected UIGrid grid;
    protected List<ItemData> showResList;

    public List<ItemData> AddCells(List<BaseData> resultList)
    {
        //過濾相同的物品
        showResList = new List<ItemData>();
        for (int i = 0; i < resultList.Count; i++)
        {
            bool isFind = false;
            for (int j = 0; j < showResList.Count; j++)
            {
                // Each entry is cast to ItemData; for example keys A(2), B(1), A(3) merge into
                // A(5) and B(1).
                if (showResList[j].Key == ((ItemData)(object)resultList[i]).Key)
                {
                    isFind = true;
                    showResList[j].Qty += ((ItemData)(object)resultList[i]).Qty;
                    break;
                }
            }
            if (!isFind)
            {
                showResList.Add((ItemData)(object)resultList[i]);
            }
        }
        //顯示物品
        for (int a = 0; a < showResList.Count; a++)
        {
            if (showResList[a] == null)
            {
                continue;
            }
            GameObject o = (GameObject)(GameObject.Instantiate(rawCellPrefab.gameObject));
            o.SetActive(true);
            Transform go = (Transform)o.gameObject.transform;
            go.parent = grid.transform;
            go.localScale = new Vector3(1f, 1f, 1f);
            go.localPosition = new Vector3(0f, 0f, 0f);
            ResourceCell cell = go.GetComponent<ResourceCell>();
            Definition def = ConfigGroup.ItemConfig.GetDefinitionByInternalKey(showResList[a].Key);
            cell.Icon.spriteName = def.GetAttributeValue("icon");
            // A quantity label such as "x 5" appears only when the quantity is above 1.
            if (showResList[a].Qty > 1)
            {
                cell.LblQty.gameObject.SetActive(true);
                cell.LblQty.text = "x " + showResList[a].Qty.ToString();
            }
            else
            {
                cell.LblQty.gameObject.SetActive(false);
            }
        }
        // repositionNow asks the UIGrid to lay out the new cells.
        grid.repositionNow = true;

        return showResList;
    }
}
