/*
 * Holds a task's stage and its display text, which wizard pages read on each GUI pass to show
 * progress and decide whether to move on. SetStatus changes both at once, while SetDescription
 * updates the text and keeps the stage.
 */
using UnityEngine;

public class ProcessStatus
{
	public ProcessStatus (ProcessState state, string description)
    {
		this.state = state;
		this.description = description;
	}
	
	public ProcessState State { get { return state; } }
	public string Description { get { return description; } }
	
	public void SetStatus (ProcessState state, string description)
    {
		this.state = state;
		this.description = description;
	}
	
	public void SetDescription(string description)
    {
		this.description = description;
	}
	
	private ProcessState state;
	private string description;
}
