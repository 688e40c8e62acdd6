/*
 * Shows the share of the level's enemies still alive, as a percentage label and as a horizontal
 * bar. Start totals the army entries of every wave, AddStageEnemies raises that total, and each
 * UnitDead call counts one kill.
 */
using UnityEngine;

public class ProgressBar : MonoBehaviour {
	private LevelConfiguration levelConfig;
	
	[SerializeField] private UISprite waveBar;
	[SerializeField] private UISprite wavePoint;
	[SerializeField] private UISprite bgWave;
	[SerializeField] private UISprite waveBarBase;

	[SerializeField] private UILabel progressLabel;
	
	private int stageEnemies;
	private int killedCounter;
	
	public void Start () {
		levelConfig = ConfigGroup.LevelConfig;
		int level = LevelManager.CurrentLevel;
		LevelDefinition def = levelConfig.GetLevel(level);
		
		for(int i = 0;i<def.WaveList.Count;i++)
		{
			WaveDefinition wave = (WaveDefinition) def.WaveList[i];
			stageEnemies += wave.ArmyList.Count;
		}
		
		if(progressLabel!=null)
			progressLabel.text = "100%";
	}
	
	void Update () {
		
	}

	public void AddStageEnemies(int count) {
		this.stageEnemies += count;
	}

	public void UnitDead(object sender) {
		killedCounter++;
		
		if(progressLabel!=null)
			progressLabel.text = Mathf.Max(0,100f - ((float)killedCounter/(float)stageEnemies)*100f).ToString("0.") + "%";
		
		Vector3 currentScale = waveBar.gameObject.transform.localScale;
		Vector3 newScale = new Vector3(Mathf.Max((stageEnemies - killedCounter) / (float) stageEnemies , 0.01f), currentScale.y, currentScale.z);
		waveBar.gameObject.transform.localScale = newScale;
		
		// Once no enemies remain, Mathf.Max returns the 0.01f constant itself, so this exact
		// comparison holds and the emptied bar is hidden.
		if(newScale.x == 0.01f) {
			waveBar.enabled = false;
		}
	}
}
