/*
 * Loads experience tables and offers static lookups through ConfigGroup.ExpConfig. Each lookup
 * reads the "exp" child of a definition, whose attributes map level-number text to threshold text,
 * for example {"1":"100","2":"250","3":"500"}. The level lookups pick the level of the smallest
 * threshold strictly above the given experience. When none is above, they fall back to the highest
 * level.
 */
using System.Collections.Generic;
using System.Linq;

public class ExpConfiguration : Configuration
	{
		public ExpConfiguration ()
		{
		}
		
		public UnityEngine.TextAsset achDefinitionXmlName;
	
		void Awake ()
		{
				LoadDefinitions ();
		}

		// ** Interface methods **
		public void LoadDefinitions ()
		{
				this.configType = ConfigType.Exp;
				this.DefinitionXMLName = this.achDefinitionXmlName;
				ParseDefinitions (configType);
				DefinitionsLoaded = true;
		}

		/**
		 * Just a utility method for editor
		 * */
		public static int GetLevelByExpLinq(string expKey,int exp){
			// With the table above, exp 120 gives thresholds 250 and 500 above it, so the minimum,
			// 250, returns level 2. Exp 600 has none above, so the descending sort returns level
			// 3. An empty table leaves the default pair, whose null key returns -1.
			Definition expArray=ConfigGroup.ExpConfig.GetDefinitionByInternalKey(expKey);
			Definition expLevel=(Definition)expArray.ChildObjectMap["exp"];
			Dictionary<string, string> expList=UtilsExtensions.ToDictionary<string, string>(expLevel.AttributeMap);
			var listAboveCurrent=from item in expList where int.Parse(item.Value)>exp select item;
			KeyValuePair<string,string> pair=new KeyValuePair<string, string>();
			if(listAboveCurrent.Count()!=0){
				pair=Radical.MinBy(listAboveCurrent, item=>int.Parse(item.Value));
			}else{
				pair=expList.OrderByDescending(item=>int.Parse(item.Value)).FirstOrDefault();
			}
			if(pair.Key!=null){
				return int.Parse(pair.Key);
			}else{
				return -1;
			}
		}
		
		/**
		 * Just a utility method for editor
		 * */
		public static int GetLevelByExp(string expKey,int targetExp){
			Definition expArray=ConfigGroup.ExpConfig.GetDefinitionByInternalKey(expKey);
			Definition expLevel=(Definition)expArray.ChildObjectMap["exp"];
			Dictionary<string, string> expList=UtilsExtensions.ToDictionary<string, string>(expLevel.AttributeMap);
			// currentLevel actually tracks the smallest threshold above targetExp seen so far,
			// starting at int.MaxValue. levelLimit tracks the largest threshold overall.
			int currentLevel=int.MaxValue;
			int levelLimit=0;
			KeyValuePair<string,string> pair=new KeyValuePair<string, string>();
			KeyValuePair<string, string> limitPair=new KeyValuePair<string,string>();
			foreach(KeyValuePair<string,string> item in expList){
				int exp=int.Parse(item.Value);
				if(exp>targetExp){
					if(currentLevel>exp){
						currentLevel=exp;
						pair=item;
					}
				}
				if(exp>levelLimit){
					levelLimit=exp;
					limitPair=item;
				}
			}
			if(pair.Key!=null){
				return int.Parse(pair.Key);
			}else{
				// Reached only when no threshold exceeds targetExp, which means targetExp is at or
				// past the top. Example: 500 returns level 3.
				return targetExp>=levelLimit?int.Parse(limitPair.Key):-1;
			}
		}
		
		//for buff initialize
		public static int GetMinExpByLevel(string expKey,int level){
			// Level 1 always starts at 0. Otherwise the answer is the previous level's threshold:
			// level 3 returns expList["2"], which is 250 above. It returns -1 unless both the
			// level and the level before it are listed.
			if(level==1){
				return 0;
			}
			Definition expArray=ConfigGroup.ExpConfig.GetDefinitionByInternalKey(expKey);
			Definition expLevel=(Definition)expArray.ChildObjectMap["exp"];
			Dictionary<string, string> expList=UtilsExtensions.ToDictionary<string, string>(expLevel.AttributeMap);
			if(expList.ContainsKey((level-1).ToString())&&expList.ContainsKey(level.ToString())){
				return int.Parse(expList[(level-1).ToString()]);
			}else{
				return -1;
			}
		}
		
	}
