/*
 * When its owner is destroyed, shows a popup for Money at its position; on start it may schedule
 * the money tutorial six seconds later.
 */
using UnityEngine;
using Smooth.Slinq;
using System.Collections.Generic;
using System.Linq;

public class MoneyKill : State
{
	public int Money;

	public GameObject Tutorial;

	public void Start()
	{
		// Invoke finds the method by name, so renaming ShowMoneyTutorial silently stops the
		// tutorial.
		if (Tutorial != null && !Profiles.Current.TutorialMoneyBlimp)
			Invoke("ShowMoneyTutorial", 6f);
	}

	void ShowMoneyTutorial()
	{
		// Another money blimp may have shown it meanwhile.
		if (Profiles.Current.TutorialMoneyBlimp)
			return;

		List<Talk> list = Tutorial.GetComponents<Talk>().Slinq().OrderBy(t => t.Order).ToList();
		
		Profiles.Current.TutorialMoneyBlimp = true;
		
		GameManager.instance.LevelManager.PauseForTalk(list, 0f);
	}
	
	protected override void OnOwnerDestroyed()
	{
		GameManager.instance.GameplayGUI.ShowPopupMoney(transform.position, Money, false);
	}
}
