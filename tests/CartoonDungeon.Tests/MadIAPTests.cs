/*
 * Runs the in-app purchase wrapper with a Google catalogue that holds a single consumable, cash1.
 * The constructor registers it, initialises the store and runs the loop for half a second, so
 * "init True" is already recorded before each test. Every callback appends to answers, so the
 * tests check both the outcome and the order of the replies.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class MadIAPTests
{
	readonly List<string> answers = new List<string>();

	public MadIAPTests()
	{
		Environment.SetEnvironmentVariable("CARTOON_DUNGEON_DATA", Path.Combine(Path.GetTempPath(), "cd-tests-" + Guid.NewGuid()));
		StandInLoop.Reset();
		var cash = new MadIAP.PurchaseProductInfo(ProductType.Consumable);
		cash.addProductInfo("cash1", "cd_cash1", MadIAP.StoreType.GOOGLE);
		var products = new Dictionary<ProductType, MadIAP.PurchaseProductInfo> { { ProductType.Consumable, cash } };
		MadIAP.instance.initProducts(MadIAP.StoreType.GOOGLE, products, ok => answers.Add("init " + ok), id => answers.Add("pending " + id));
		StandInLoop.Run(0.5f);
	}

	[Fact]
	public void BuyProductAnswersFailureAndGrantsNothing()
	{
		Assert.True(MadIAP.instance.buyProduct("cash1", ok => answers.Add("buy " + ok)));
		StandInLoop.Run(0.5f);

		Assert.Equal(new[] { "init True", "buy False" }, answers);
		// After a failed buy nothing is left waiting to be consumed, so notYetConsumeProduct
		// returns false.
		Assert.False(MadIAP.instance.notYetConsumeProduct("cash1", (ok, id) => answers.Add("consume " + ok)));
	}

	[Fact]
	public void PaidPurchaseWithARefusedReceiptAnswersFailure()
	{
		// The next purchase is marked as paid, but the receipt is refused, so the buy is still
		// accepted and still answers false.
		UnityPurchasing.PayNextPurchaseForTest();
		Assert.True(MadIAP.instance.buyProduct("cash1", ok => answers.Add("buy " + ok)));
		StandInLoop.Run(0.5f);

		Assert.Equal(new[] { "init True", "buy False" }, answers);
	}

	[Fact]
	public void AProductMissingFromTheCatalogAnswersFailureAndLeavesTheStoreOpen()
	{
		// The unknown id answers false without blocking the store. The following buy of cash1 is
		// still accepted and also fails, giving two "buy False" replies.
		MadIAP.instance.buyProduct("cash9", ok => answers.Add("buy " + ok));
		Assert.True(MadIAP.instance.buyProduct("cash1", ok => answers.Add("buy " + ok)));
		StandInLoop.Run(0.5f);

		Assert.Equal(new[] { "init True", "buy False", "buy False" }, answers);
	}
}
