/*
 * Contract for screens that can be shown, hidden, and given a back action.
 */
using UnityEngine;

public interface IScreen {

	void Show();
	void Hide();
	void Back();

}
