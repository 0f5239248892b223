/*
 * Lists the saved values that DBManger.getValue and updateValue select by member.
 */
namespace Gapi.Constants
{
	public enum SaveType
	{
		curLvl,
		score,
		lives,
		coins,
		gameType1Levels,
		freeLifeTimer,
		gameStyle1BestScore,
		gameStyle2BestScore,
		gameStyle3BestScore,
		showAds,
		showTutorial,
		showCCircleBtn,
		showCWheelBtn
	}
}
