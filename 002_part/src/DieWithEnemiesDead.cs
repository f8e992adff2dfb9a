/*
 * Watches a set of health components each frame and, once none of them is alive, either sends a
 * list of messages to eventReceiver and waits for OnEndDeadEvent to destroy this object, or
 * destroys its own game object straight away. The m_isInDeadEffect flag stops the check after the
 * messages go out, so they are sent only once.
 */
using UnityEngine;
using System;

public class DieWithEnemiesDead : MonoBehaviour
{
	public health[] m_targetEnemies;
	public GameObject eventReceiver;
	private bool m_isInDeadEffect;

	[Serializable]
	public class EventArguments {
		public string callMethod = string.Empty;
		public string argument;
	}

	public EventArguments[] callWhenDead = new EventArguments[0];

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if( ! m_isInDeadEffect ){
			bool isAnyEnemyAlive = false;
			// Null entries count as dead, so an empty or fully destroyed array passes on the first
			// check.
			for( int health_index = 0 ; health_index < m_targetEnemies.Length ; ++health_index ){
				if( m_targetEnemies[health_index] != null ){
					if( ! m_targetEnemies[health_index].isDead() ){
						isAnyEnemyAlive = true;
						break;
					}
				}
			}

			if( ! isAnyEnemyAlive ){
				m_targetEnemies = new health[0];
				if( eventReceiver != null && callWhenDead != null && callWhenDead.Length > 0 )	{
					m_isInDeadEffect = true;
					this.callCallbackMethods();
				}else{
					Destroy (gameObject);
				}
			}
		}
	}

	void callCallbackMethods()
	{
		foreach( EventArguments arg in callWhenDead )
		{
			if( arg.argument != string.Empty && arg.argument != null )
				eventReceiver.SendMessage(arg.callMethod, arg.argument);
			else
				eventReceiver.SendMessage(arg.callMethod);
		}
	}

	public void OnEndDeadEvent(){
		Destroy (gameObject);
	}
}
