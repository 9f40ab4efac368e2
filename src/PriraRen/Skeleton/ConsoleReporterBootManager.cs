/*
 * Boot step that initialises SRDebug and finishes at once.
 */
using PriraRen.Skeleton;

namespace PriraRen.Skeleton
{
public class ConsoleReporterBootManager : AbstractBootInstance
{
	private bool m_finished = false;

	public override bool IsBootFinished { get { return m_finished; } }

	public override void Init()
	{
		//Initialise Console Reporter
		SRDebug.Init();
		m_finished = true;
	}
}
}
