using UnityEngine;
using Xunit;

public class GamePiecesTests
{
	// PathManager's "BuildAllPath" menu builds each path from its children in child order; BotAI
	// then walks m_next forward and m_parent back from any node, so the path must close on itself.
	[Fact]
	public void BuildAllPathLinksChildNodesIntoALoopBotsCanWalkBothWays()
	{
		Host.Reset();
		GameObject root = new GameObject("Path");
		BuildPath path = root.AddComponent<BuildPath>();
		PathNode[] nodes = new PathNode[3];
		for (int i = 0; i < 3; ++i)
		{
			GameObject n = new GameObject("N" + i);
			n.transform.parent = root.transform;
			nodes[i] = n.AddComponent<PathNode>();
			if (i == 1)
				new GameObject("marker").transform.parent = root.transform; // no PathNode: skipped
		}
		PathManager pm = new GameObject("PathManager").AddComponent<PathManager>();
		pm.pathManager = new System.Collections.Generic.List<BuildPath> { path };

		pm.SendMessage("BuildAllPath");

		Assert.Equal(nodes, path.pathNodeList.ToArray());
		Assert.Same(nodes[1], nodes[0].m_next);
		Assert.Same(nodes[2], nodes[1].m_next);
		Assert.Same(nodes[0], nodes[2].m_next);
		Assert.Same(nodes[2], nodes[0].m_parent);
		Assert.Same(nodes[0], nodes[1].m_parent);
	}

	// Garage VIP and month-card timers: whole seconds, hours not wrapping at a day.
	[Theory]
	[InlineData(75.5f, "00:01:15")]
	[InlineData(90061f, "25:01:01")]
	[InlineData(-3f, "00:00:00")]
	public void TimeToStringShowsHoursMinutesSeconds(float seconds, string shown)
	{
		Assert.Equal(shown, Utility.timeToString(seconds));
	}
}
