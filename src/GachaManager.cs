/*
 * Builds a pool of rewardable definitions keyed by integer rank value, then draws rewards by
 * weighting candidates near a target value with a bell curve times each definition's configured
 * "prob". Start must run first to fill gachaPool from the item and army unit gacha lists. The
 * Gacha methods clamp the target, keep a key window (optionally only item or only other entries
 * via FilterDictionary) and pass it to DrawDataByValue, which builds UnitData, SkillData or
 * ItemData. Material lists become a target value by summing "produce" times quantity, or
 * experience via "produceExp". A separate path picks resource package keys from fixed rank C/B/A/S
 * pools by cumulative chance tables.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class GachaManager : MonoBehaviour 
{
	/// <summary>
	/// One candidate at one step of a definition; value is the 1-based step, used as the level for
	/// units and skills and passed to ItemData for items.
	/// </summary>
	public class PossibleResult
	{
		public FilterType filterType;


		public Definition def;
		
		public int value;
		
		public PossibleResult(Definition def, int value){
			this.def = def;
			this.value = value;
			// Only Item configs count as item; units, skills and all other types fall under other,
			// which is how FilterDictionary splits the pool.
			this.filterType = (def.ConfigType == ConfigType.Item)?FilterType.item:FilterType.other;
		}
	}
	
	public enum FilterType
	{
		item,
		other,
	}
	
	private const float BELL_COVER_RANGE = 2000f;
	private Dictionary<int, List<PossibleResult>> gachaPool;
	
	private string[] RANK_C_KEY_POOL = new String[]{ "Res001","Res002","Res003" };
	private string[] RANK_B_KEY_POOL = new String[]{ "Res004","Res005","Res006","Res007" };
	private string[] RANK_A_KEY_POOL = new String[]{ "Res008","Res009","Res010" };
	private string[] RANK_S_KEY_POOL = new String[]{ "Res011","Res012" };
	/// <summary>
	/// Chances are ordered C, B, A, S; package 1 gives 75% C, 24% B, 1% A and no S.
	/// </summary>
	private float[] PACKAGE1_CBAS_CHANCE = new float[]{0.75f, 0.24f,  0.01f, 0.0f};
	private float[] PACKAGE2_CBAS_CHANCE = new float[]{0.42f, 0.5f,  0.08f, 0.0f};
	private float[] PACKAGE3_CBAS_CHANCE = new float[]{0.0f, 0.65f,  0.3f, 0.05f};
	/// <summary>
	/// Returns null for qty below 1 or a package index other than 1 to 3; otherwise makes qty
	/// independent draws.
	/// </summary>
	public string[] GenerateResourcePackageResultKeys(int packageIndex, int qty){
		if(qty < 1)
			return null;
			
		string[] resultKeys = new string[qty];
		float[] chance = null;
		switch(packageIndex){
		case 1:
			chance = this.PACKAGE1_CBAS_CHANCE;
			break;
		case 2:
			chance = this.PACKAGE2_CBAS_CHANCE;
			break;
		case 3:
			chance = this.PACKAGE3_CBAS_CHANCE;
			break;
		default:
			return null;
		}
		for(int i = 0; i < qty; i++){
			resultKeys[i] = GenerateKeyByCBASChance(chance);
		}
		return resultKeys;
	}
	
	private string GenerateKeyByCBASChance(float[] chanceArray){
		// Each threshold is the cumulative chance scaled to 0–1000, and a rank with no chance gets
		// -1 so no roll lands in it. Package 2 gives C=420, B=920, A=1000, S=-1, so a roll of 500
		// picks B.
		int chanceC = chanceArray[0]<=0? -1: Mathf.RoundToInt(chanceArray[0] * 1000);
		int chanceB = chanceArray[1]<=0? -1: Mathf.RoundToInt( (chanceArray[0]+chanceArray[1]) * 1000);
		int chanceA = chanceArray[2]<=0? -1: Mathf.RoundToInt( (chanceArray[0]+chanceArray[1]+chanceArray[2]) * 1000);		
		int chanceS = chanceArray[3]<=0? -1: Mathf.RoundToInt( (chanceArray[0]+chanceArray[1]+chanceArray[2]+chanceArray[3]) * 1000);	
		int rand = UnityEngine.Random.Range(0, 1000);
		string[] resultPool = null;
		if(rand < chanceC)
		{
			resultPool = RANK_C_KEY_POOL;
		}
		else if(rand < chanceB)
		{
			resultPool = RANK_B_KEY_POOL;
		}
		else if(rand < chanceA)
		{
			resultPool = RANK_A_KEY_POOL;
		}
		else if(rand < chanceS)
		{
			resultPool = RANK_S_KEY_POOL;
		}
		else{
			// Reached when the thresholds do not cover the roll, for example if a table sums below
			// 1; such rolls fall back to rank C.
			Debug.Log("Didn't hit any value!");
			resultPool = RANK_C_KEY_POOL;
		}
		// Within the chosen rank, each key is equally likely.
		int subRand = UnityEngine.Random.Range(0, resultPool.Length);
		string resultKey = resultPool[subRand];
		return resultKey;
	}
	
	public void Start () 
	{
		// gachaPool stays null until this runs, so every Gacha call before Start fails.
		gachaPool = new Dictionary<int, List<PossibleResult>>();
		AddGachaPool(ConfigGroup.ItemConfig.GachaList);
		AddGachaPool(ConfigGroup.ArmyUnitConfig.GachaList);
	}
	
	/// <summary>
	/// Each definition's RankValue child supplies require; with maxDistStep it is added at maxStep
	/// keys spaced by rankRequireDist. Example: require 1000, maxDistStep 3, rankRequireDist 500
	/// gives keys 1000, 1500, 2000 with step values 1, 2, 3. Without it there is one entry at
	/// require with value 1.
	/// </summary>
	private void AddGachaPool(List<Definition> gachaList){
		for(int i = 0; i < gachaList.Count; i++){
			try{
				Definition rankConfig = (Definition)gachaList[i].ChildObjectMap["RankValue"];
				int require = int.Parse (rankConfig.GetAttributeValue ("require"));
				int maxStep = 1;
				int distTimes =0;
				if(rankConfig.AttributeMap.ContainsKey("maxDistStep"))
				{
					maxStep =int.Parse (rankConfig.GetAttributeValue ("maxDistStep"));
					distTimes =int.Parse (rankConfig.GetAttributeValue ("rankRequireDist"));
				}
				for(int p= 0; p < maxStep; p++)
				{
					int key = require+p*distTimes;
					if(!gachaPool.ContainsKey(key))
					{
						gachaPool.Add(key, new List<PossibleResult>());
					}
					gachaPool[key].Add(new PossibleResult(gachaList[i], p+1));
				}
			}
			catch(Exception ex){
				// A definition whose rank config is missing or unparsable is logged and left out
				// instead of aborting the whole list.
				Debug.LogWarning(gachaList[i].Key+" skipped in gacha pool :"+ex.Message);
			}
		}
	}
	
	public BaseData Gacha(List<GachaMaterial> materialList){
		int productValue = CalGachaSourceValue(materialList);
		return Gacha(productValue);
	}
	
	public BaseData Gacha(int productValue){
		// Max throws on an empty pool.
		int ubLimit = gachaPool.Keys.Max ();
		// Targets at or above ubLimit+1000 drop to ubLimit; with ubLimit 5000, 7000 becomes 5000
		// while 5500 is kept.
		int totalProduceValue = productValue<ubLimit+1000?productValue:ubLimit;
		// The window is exclusive and skewed upward, from 500 below to 1000 above the target.
		var filterDict = (from p in gachaPool where p.Key>totalProduceValue-500 && p.Key<totalProduceValue+1000 select p).ToDictionary(p => p.Key, p => p.Value);
		return DrawDataByValue(filterDict, totalProduceValue, BELL_COVER_RANGE);
	}
	
	/// <summary>
	/// Draws items repeatedly, subtracting the clamped target after each hit and only 1 after an
	/// empty draw, until the value is used up. With ubLimit 3000, 8000 draws at 3000, 3000 and
	/// 2000. The loop always runs at least once, even for zero.
	/// </summary>
	public List<BaseData> GachaRecycle(int productValue){
		List<BaseData> res=new List<BaseData>();
		
		var filterDict = FilterDictionary(gachaPool, GachaManager.FilterType.item);
		int ubLimit = filterDict.Keys.Max ();		
		do{
			//check the remain value and ubLimit first
			int totalProduceValue = productValue<ubLimit+1000?productValue:ubLimit;
			
			//filter the fittable values with the range
			Dictionary<int, List<PossibleResult>> tmpdict = (from p in filterDict where p.Key>totalProduceValue-1000 && p.Key<totalProduceValue+1000 
				select p).ToDictionary(p => p.Key, p => p.Value);
			BaseData tmpResult= DrawDataByValue(tmpdict, totalProduceValue, BELL_COVER_RANGE);
			if(tmpResult!=null){
				productValue-=totalProduceValue;
				res.Add(tmpResult);
				Debug.Log ("AT value:  "+totalProduceValue+"  GET "+tmpResult.Key+"  Now value = "+productValue);
			}
			else{
				productValue--;
				Debug.Log ("AT value:  "+totalProduceValue+"  GET NULL!!  Now value = "+productValue);
			}
		}while(productValue>0);
		
		return res;
	}
	
	/// <summary>
	/// range is halved for both the clamp and the window, while the bell curve still gets the full
	/// range.
	/// </summary>
	public BaseData GachaUnitAndSkill(int productValue, int range){
		
		var filterDict = FilterDictionary(gachaPool, GachaManager.FilterType.other);
		int ubLimit = filterDict.Keys.Max ();	
		
		//check the remain value and ubLimit first
		int totalProduceValue = productValue<ubLimit+range/2?productValue:ubLimit;
		
		//filter the fittable values with the range
		Dictionary<int, List<PossibleResult>> tmpdict = (from p in filterDict where p.Key>totalProduceValue-range/2 && p.Key<totalProduceValue+range/2 
			select p).ToDictionary(p => p.Key, p => p.Value);
		return DrawDataByValue(tmpdict, totalProduceValue, range);
	}
	
	public ItemData GachaResource(int productValue){
		var filterDict = FilterDictionary(gachaPool, GachaManager.FilterType.item);
		int ubLimit = filterDict.Keys.Max ();
		int totalProduceValue = productValue<ubLimit+1000f?productValue:ubLimit;
		var tmpdict = (from p in filterDict where p.Key>totalProduceValue-1000f && p.Key<totalProduceValue+1000f select p).ToDictionary(p => p.Key, p => p.Value);
		// Only item entries reach the draw, so a result is built as ItemData or is null.
		ItemData res =(ItemData)DrawDataByValue(tmpdict, totalProduceValue, BELL_COVER_RANGE);
		if(res == null)
			return null;
		//debug code
		Definition def = ConfigGroup.ItemConfig.GetDefinitionByInternalKey(res.Key);
		Definition rankConfigInDef = (Definition)def.ChildObjectMap ["RankValue"];
		int rankValue = int.Parse (rankConfigInDef.GetAttributeValue ("require"));
		
		return res;
	}
	
	/// <summary>
	/// Each candidate's weight is the bell curve value of its key around the target times its prob,
	/// rounded to four places; zero weights are dropped. A roll in [0, total) is matched against
	/// running sums, so weights 0.2 and 0.6 with roll 0.5 pick the second. An empty window returns
	/// null.
	/// </summary>
	private BaseData DrawDataByValue(Dictionary<int, List<PossibleResult>> filterDict, int totalProduceValue, float range){
		Dictionary<PossibleResult, double> dictWithEvolutionValue = new Dictionary<PossibleResult, double>();
		double totalRatioValue = 0;
		foreach(var p in filterDict){
			//check value base
			for(int i=0;i<p.Value.Count;i++){
				double percentageBaseValue =  MathUtils.GetBellCurveValue(p.Key, totalProduceValue, range);
				
				//check rank value(in rankValue config)
				Definition configRankValue = (Definition)p.Value[i].def.ChildObjectMap["RankValue"];
				// Invariant culture makes "0.5" parse the same under any system locale.
				float percentageRankValue = float.Parse(configRankValue.GetAttributeValue("prob"), System.Globalization.CultureInfo.InvariantCulture);
				
				//summarize
				double existProb = Math.Round(percentageRankValue*percentageBaseValue, 4);
				if(existProb!=0){
					dictWithEvolutionValue.Add(p.Value[i], existProb);
					totalRatioValue+=existProb;
				}
					
			}
		}
		float randRes = UnityEngine.Random.Range(0, (float)totalRatioValue);
		BaseData res = null;
		float accumulateRatioValue=0;
		foreach(var p in dictWithEvolutionValue){
			//build the def into userdata
			accumulateRatioValue+=(float)p.Value;
			if(randRes<accumulateRatioValue){
				// Both unit kinds are looked up in ArmyUnitConfig; the step value becomes the
				// level whose minimum experience the new unit starts with.
				if(p.Key.def.ConfigType ==ConfigType.ArmyUnit || p.Key.def.ConfigType ==ConfigType.EnvUnit){
					//create a new unit
					Definition udef = ConfigGroup.ArmyUnitConfig.GetDefinitionByInternalKey(p.Key.def.Key);					
					string expType = udef.GetAttributeValue ("expType");
					int exp = ExpConfiguration.GetMinExpByLevel (expType, p.Key.value);
					res = new UnitData(p.Key.def.Key, exp, int.Parse(udef.GetAttributeValue("summonLife")));
				}
				else if(p.Key.def.ConfigType ==ConfigType.SpecialAttack){
					
					List<BaseData> skillDataInInv = Manager.UserProfileManager.GetSelectedProfile().InvData.Values.ToList();
					//create a new skill
					Definition sdef = ConfigGroup.SpConfig.GetDefinitionByInternalKey(p.Key.def.Key);					
					string expType = sdef.GetAttributeValue ("expType");
					int exp = ExpConfiguration.GetMinExpByLevel (expType, p.Key.value);
					res = new SkillData(p.Key.def.Key, exp);
				}
				else res = new ItemData(p.Key.def.Key, p.Key.value);
				break;
			}
		}
		return res;
	}
	
	/// <summary>
	/// Lists and PossibleResult objects are new, but each still refers to the same Definition.
	/// </summary>
	public static Dictionary<int, List<PossibleResult>> DeepCopyDic(Dictionary<int, List<PossibleResult>> src){
		var res = new Dictionary<int, List<PossibleResult>>();
		for(int i=0;i<src.Count;i++){
			var subR = new List<PossibleResult>();
			for(int j=0;j<src.ElementAt(i).Value.Count;j++){
				subR.Add(new PossibleResult(src.ElementAt(i).Value[j].def, src.ElementAt(i).Value[j].value));
			}
			res.Add(src.ElementAt(i).Key, subR);
		}
		return res;
	}
	
	/// <summary>
	/// Removes entries from the deep copy while iterating the original's lists, so gachaPool is
	/// never changed. Removing from the end keeps indices valid, and keys left empty are dropped so
	/// later Max calls see only the chosen type.
	/// </summary>
	private Dictionary<int, List<PossibleResult>> FilterDictionary(Dictionary<int, List<PossibleResult>> originalDict, FilterType type){
		var tmpDict = new Dictionary<int, List<PossibleResult>>(originalDict);
		var resDict = DeepCopyDic(originalDict);
		foreach(var i in tmpDict){
			for(int j = i.Value.Count-1;j>=0;j--){
				if(i.Value[j].filterType != type){
					resDict[i.Key].RemoveAt(j);
				}
			}
			if(resDict[i.Key].Count==0){
				resDict.Remove(i.Key);
			}
		}
		return resDict;
	}
	
	
	
	/// <summary>
	/// Materials without a definition are skipped; each adds its produceExp times its quantity.
	/// </summary>
	public int CalculateTotalProduceExp(List<GachaMaterial> materialList){
		int res = 0;
		for(int i=0;i<materialList.Count;i++){	
			if(materialList[i].def == null) continue;
			Definition materialUnitDef = materialList[i].def;
			Definition rankConfigInDef = (Definition)materialUnitDef.ChildObjectMap ["RankValue"];
			int produceExp = int.Parse (rankConfigInDef.GetAttributeValue ("produceExp"))*materialList[i].qty;
			res += produceExp;
		}
		return res;
	}
	
	/// <summary>
	/// Mutates and returns the given unit or skill; units also have SummonLife reset from config.
	/// Any other type returns null.
	/// </summary>
	public BaseData GachaUpgrade(BaseData originalData, List<GachaMaterial> materialList){
		int totalProduceExp = CalculateTotalProduceExp(materialList);
		if(originalData is UnitData){
			var oUnitdata = (UnitData)originalData;
			var cfg = ConfigGroup.GetConfigByKey(oUnitdata.Key);
			var def = cfg.GetDefinitionByInternalKey(oUnitdata.Key);
			oUnitdata.Exp+=totalProduceExp;
			//summonLife
			if(def.AttributeMap.ContainsKey("summonLife")){
				var summonLife = def.GetAttributeValue("summonLife");
				if(summonLife!=null)
					oUnitdata.SummonLife = int.Parse(summonLife);
			}
			return oUnitdata;
		}
		if(originalData is SkillData){
			var oUnitdata = (SkillData)originalData;
			oUnitdata.Exp+=totalProduceExp;
			
			return oUnitdata;
		}
		return null;
	}
	
	/// <summary>
	/// Sums produce times quantity, so produce 300 with qty 2 plus produce 500 with qty 1 gives
	/// 1100.
	/// </summary>
	public int CalGachaSourceValue(List<GachaMaterial> materialList){
		int productValue = 0;
		for(int i=0;i<materialList.Count;i++){	
			if(materialList[i].def == null) continue;
			Definition materialUnitDef = materialList[i].def;
			Definition rankConfigInDef = (Definition)materialUnitDef.ChildObjectMap ["RankValue"];
			int produce = int.Parse (rankConfigInDef.GetAttributeValue ("produce"))*materialList[i].qty;
			productValue += produce;
		}
		return productValue;
	}
}
