/*
 * Tests the Pelrinix card scripts. MakeCard builds a CardComponent whose card holds the given
 * entities and whose success algorithm runs the script. Spawn wraps an entity in an
 * EntityComponent so it can be a notification's sender or payload, and Tap submits an ON_TAP
 * notification. SubmitSuccessAction returns whether the script judged the action right. Other
 * tests check that every sample script parses into an answer and an action, and that scanner and
 * parser errors give the position of the bad symbol.
 */
using System.Collections.Generic;
using Pelrinix;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class PelrinixTests
{
	private static CardComponent MakeCard(string script, params Entity[] entities)
	{
		CardComponent card = new GameObject("card").AddComponent<CardComponent>();
		card.currentCard = new Card { cardObjects = new List<Entity>(entities), successAlgorithmScript = script };
		// The algorithm gets the same script as currentCard, so the card data and the algorithm
		// judge by the same text.
		card.successAlgorithmComponent = new CardSuccessAlgorithm(card, script);
		return card;
	}

	private static Component Spawn(Entity entity)
	{
		EntityComponent component = new GameObject(entity.id).AddComponent<EntityComponent>();
		component.entity = entity;
		return component;
	}

	private static Entity Tagged(string id, string tag)
	{
		return new Entity { id = id, tags = new List<string> { tag } };
	}

	private static bool Tap(CardComponent card, Entity entity)
	{
		return card.SubmitSuccessAction(new Notification(Spawn(entity), null, NotificationName.ON_TAP, null));
	}

	[Fact]
	public void TapIsJudgedByTheScript()
	{
		Entity right = Tagged("r", "right"), wrong = Tagged("w", "wrong");
		CardComponent card = MakeCard(new TestAlgorithm().algorithms[2], right, wrong);

		Assert.True(Tap(card, right));
		Assert.False(Tap(card, wrong));
	}

	[Fact]
	public void DropIsJudgedByTheScript()
	{
		Entity zone = Tagged("z", "drop_zones"), ten = Tagged("t", "right"), one = Tagged("o", "wrong");
		CardComponent card = MakeCard(new TestAlgorithm().algorithm, zone, ten, one);
		Component zoneObject = Spawn(zone);

		// The drop zone is the sender and the dropped entity is the payload. Only the "right"
		// entity makes the drop succeed.
		Assert.True(card.SubmitSuccessAction(new Notification(zoneObject, Spawn(ten), NotificationName.ON_RIGHT_DROP, null)));
		Assert.False(card.SubmitSuccessAction(new Notification(zoneObject, Spawn(one), NotificationName.ON_RIGHT_DROP, null)));
	}

	[Fact]
	public void CardCompletesWhenTheOrderMatches()
	{
		var entities = new List<Entity>();
		// Builds eight entities with orders 9 down to 2, tapped in that order. The card must not
		// succeed before the last tap and must succeed after it.
		for (uint order = 9; order >= 2; order--)
		{
			entities.Add(new Entity { id = "e" + order, tags = new List<string> { "right" }, order = order });
		}
		CardComponent card = MakeCard(new TestAlgorithm().algorithms[4], entities.ToArray());

		foreach (Entity entity in entities)
		{
			Assert.False(card.IsCardSuccess);
			Assert.True(Tap(card, entity));
		}
		Assert.True(card.IsCardSuccess);
	}

	[Fact]
	public void EveryTestAlgorithmScriptParses()
	{
		TestAlgorithm samples = new TestAlgorithm();
		// Adds the single sample algorithm to the list, so one loop parses every sample script.
		samples.algorithms.Add(samples.algorithm);
		foreach (string script in samples.algorithms)
		{
			PelrinixProgram program = new SyntaxParser().ParseTokens(new StringScanner().ScanTokens(script));
			Assert.NotNull(program.answer);
			Assert.NotNull(program.action);
		}
	}

	[Fact]
	public void ScannerErrorNamesTheIndex()
	{
		var error = Assert.Throws<PelrinixSyntaxException>(() => new StringScanner().ScanTokens("@answer 1 # 2"));
		// Counting from zero, '#' sits at index 10 of "@answer 1 # 2", so the message names symbol
		// 10.
		Assert.Contains("symbol 10", error.Message);
	}

	[Fact]
	public void ParserErrorNamesTheIndex()
	{
		var error = Assert.Throws<PelrinixSyntaxException>(() => new SyntaxParser().ParseTokens(new StringScanner().ScanTokens("@answer a = 1")));
		// The '=' in "@answer a = 1" is also at index 10, so the parser error names symbol 10.
		Assert.Contains("symbol 10", error.Message);
	}
}
