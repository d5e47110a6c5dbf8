using System;
using System.Linq;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using Xunit;
using Xunit.Abstractions;

public class MenuTests : GameTest
{
	readonly ITestOutputHelper o;
	public MenuTests(ITestOutputHelper o) { this.o = o; }

	[Fact]
	public void Scratch()
	{
		o.WriteLine(Boot());
		o.WriteLine(Run("show", "click LootBox LootBoxController.GetKey", "click LootBox LootBoxController.GetKey", "click LootBox LootBoxController.GetKey"));
		for (int i = 0; i < 5; i++) o.WriteLine(Run("click LootBox LootBoxController.OpenLootBox " + i));
		o.WriteLine(Run("prefs", "open winDiskTire", "show winDiskTire"));
	}
}
