/*
 * Holds an entity's fixed integer id and empty virtual update, message and lifecycle hooks for
 * subclasses to override.
 */
using UnityEngine;
using UnityEngine.UI;
using MStateMachine;

public class BaseGameEntity{

	private int m_ID;

	public BaseGameEntity(int id){
		m_ID = id;
	}

	public int getId(){
		return m_ID;
	}

	public virtual void Update(){}

	public virtual void handleMessage(Message message){}

	public virtual void Init(){}

	public virtual void Reset(){}

	public virtual void Start(){}
}
