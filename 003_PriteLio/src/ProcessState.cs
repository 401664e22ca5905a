/// <summary>
/// Task stages that wizard pages poll; only Success and Error move the wizard to another page.
/// </summary>
public enum ProcessState
{
	Idle,
	Busy,
	Success,
	Error
}
