/*
 * Builds a scrolling list of facility cells from the selected user profile. It makes one cell per
 * upgradable support level, ordered by definition Id. It then adds one cell per payable in-game
 * item, and the RI01 item is moved to the front. Cells are collected in cellList while they are
 * created. After that they are parented under the grid, and the grid is repositioned once.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

public class FacilityLabUIController : MonoBehaviour
{
   

    [SerializeField]
    GameObject rawCellPrefab;
    [SerializeField]
    UIGrid ListViewGrid;

    /// <summary>
    /// Holds the cells in display order. Refresh only appends to it, so Start must create it before
    /// the first refresh.
    /// </summary>
    List<FacilityCell> cellList;

    // Use this for initialization
    void Start()
    {
        cellList = new List<FacilityCell>();
        RefreshFacilityListView();
    }

    // Update is called once per frame
    void Update()
    {

    }

    void RefreshFacilityListView()
    {
        UserProfile userProfile = Manager.UserProfileManager.GetSelectedProfile(); 

        // Maps each definition's numeric Id to its support-level key so the keys can be ordered by
        // Id. Add throws if two keys resolve to the same Id.
        Dictionary<int, string> orderSupportLevelByID = new Dictionary<int, string>();
            
        List<string> keyList = userProfile.AllSupportLevel.Keys.ToList();
        for (int i = 0; i < keyList.Count; i++)
        {
            Definition supportLevelDef = ConfigGroup.GetConfigByKey(keyList[i]).GetDefinitionByInternalKey(keyList[i]);
                
            // A support level is kept when its definition has no ableUpgrade attribute, or has it
            // set to "1". Any other value skips it.
            if (supportLevelDef.AttributeMap.ContainsKey("ableUpgrade"))
            {
                if (supportLevelDef.GetAttributeValue("ableUpgrade") != "1")
                    continue;
            }
                
            orderSupportLevelByID.Add(supportLevelDef.Id, keyList[i]);
               
        }
            
        //以lv由小到大排列
        List<int> idList = orderSupportLevelByID.Keys.ToList();
        idList.Sort();
        for (int i = 0; i < idList.Count; i++)
        {
            string key = orderSupportLevelByID[idList[i]];
            FacilityCell facilityCell = CreateCell();
            facilityCell.SetUpCell(key, userProfile.AllSupportLevel[key]);
            cellList.Add(facilityCell);
        }


        // Owned item records, ordered by Key. They are matched below against in-game items so that
        // a cell shows the owned record where one exists.
        List<BaseData> hasInfoList = userProfile.InvData.Values.Where(p => p is ItemData).OrderBy(p => p.Key).ToList();
        List<ItemData> waitingList = userProfile.GetItemInfo(UserProfile.ItemDictIndex.InGameItem).Values.Where(p => p is ItemData).OrderBy(p => p.Key).ToList();
        for (int i = 0; i < waitingList.Count; i++)
        {
            Definition def = ConfigGroup.ItemConfig.GetDefinitionByInternalKey(waitingList[i].Key);
            // Only items whose definition carries a payable attribute get a cell. Other in-game
            // items are skipped before any prefab is instantiated.
            bool hasAction = def.AttributeMap.ContainsKey("payable");
            if (!hasAction)
                continue;

            FacilityCell facilityCell = CreateCell();
            ItemData expendInfo = null;
            for (int j = 0; j < hasInfoList.Count; j++)
            {
                if (hasInfoList[j].Key == waitingList[i].Key)
                {
                    expendInfo = hasInfoList[j] as ItemData;
                    break;
                }
            }
            // Prefers the inventory record for this key. With no match, the in-game item record is
            // shown instead.
            if (expendInfo == null)
                facilityCell.SetUpCell(waitingList[i]);
            else
                facilityCell.SetUpCell(expendInfo);

            // 如果該商品ID等於RI01則為體力補領中心，
            // RI01須擺放第一位，其餘商品依照道具表排序

            if (facilityCell.BaseData.Key == "RI01")
                cellList.Insert(0, facilityCell);
            else
                cellList.Add(facilityCell);
        }

        // Cells are created unparented, so they must be moved under the grid before Reposition can
        // lay them out.
        AddCellsToGrid();
        ListViewGrid.Reposition();

    }

    void AddCellsToGrid()
    {

        foreach (FacilityCell cell in cellList)
        {
            Transform cellTransForm = cell.transform;
            cellTransForm.parent = ListViewGrid.transform;

            cellTransForm.localScale = Vector3.one;
            // Resets scale and position after reparenting so each cell starts at the grid origin
            // with unit scale before Reposition places it.
            cellTransForm.localPosition = Vector3.zero;
        }

    }

    FacilityCell CreateCell()
    {
        // Each call makes a fresh prefab instance. The caller must add it to cellList or it is
        // never parented into the grid.
        GameObject createdCell = Instantiate(rawCellPrefab) as GameObject;
        FacilityCell facilityCell = createdCell.GetComponent<FacilityCell>(); 
        return facilityCell;
    }

}
