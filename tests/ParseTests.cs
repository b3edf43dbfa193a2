using System;
using System.Collections;
using UnityEngine;
using Xunit;

public class Score : ParseBaseModel
{
	public string player;
	public int points;
}

public class Player : ParseBaseUser
{
	public string password;
}

public class ParseTests : GameTest
{
	ParseRestApi api;

	/// <summary>Runs a Parse call on the engine until it ends.</summary>
	void Await(IEnumerator call)
	{
		bool done = false;
		api.StartCoroutine(Then(call, () => done = true));
		Until(() => done);
	}

	IEnumerator Then(IEnumerator call, Action done)
	{
		yield return api.StartCoroutine(call);
		done();
	}

	[Fact]
	public void J30_ParseCallsReachTheServer()
	{
		using (ParseServer server = new ParseServer())
		{
			api = Scene.Add<ParseRestApi>("Parse");
			api.domain = server.Url;
			Host.Step(0.02f);

			Score score = new Score { player = "ana", points = 10 };
			Await(new ParseObject<Score>().Create(score));
			Assert.NotNull(score.objectId);
			ParseObject<Score> read = new ParseObject<Score>();
			Await(read.Get(score.objectId));
			Assert.Equal(10, read.ParseObjectContainer.points);

			score.points = 20;
			Await(new ParseObject<Score>().Update(score, score.objectId));
			Assert.NotNull(score.updatedAt);
			Await(new ParseObject<Score>().Create(new Score { player = "bea", points = 5 }));
			QueryConstraints where = new QueryConstraints();
			where.AddEqualConstraint("player", "ana");
			ParseQuery<Score> query = new ParseQuery<Score>();
			Await(query.GetAll(null, where));
			Assert.Equal(20, Assert.Single(query.ParseObjectsContainer).points);

			// A deleted object is not found: the error answer fills nothing in, and a failed
			// update leaves the object its identity.
			Await(new ParseObject<Score>().Delete(score.objectId));
			read = new ParseObject<Score>();
			Await(read.Get(score.objectId));
			Assert.Null(read.ParseObjectContainer.objectId);
			string id = score.objectId;
			Await(new ParseObject<Score>().Update(score, id));
			Assert.Equal(id, score.objectId);
			Assert.NotNull(score.createdAt);

			Player player = new Player { username = "ana", password = "secret" };
			ParseObject<Player> account = new ParseObject<Player>();
			Await(account.CreateUser(player));
			Assert.NotNull(player.sessionToken);
			ParseObject<Player> login = new ParseObject<Player>();
			Await(login.Login("ana", "secret"));
			Assert.Equal(player.objectId, login.ParseObjectContainer.objectId);
			Assert.NotNull(login.ParseObjectContainer.sessionToken);
			ParseQuery<Player> byName = new ParseQuery<Player>();
			Await(byName.GetUsersByUserName("ana"));
			Assert.Single(byName.ParseObjectsContainer);
			login = new ParseObject<Player>();
			Await(login.Login("ana", "wrong"));
			Assert.Null(login.ParseObjectContainer.sessionToken);
		}

		// With no server to answer, a call ends with no result.
		api.domain = "http://127.0.0.1:9";
		ParseResult none = new ParseResult();
		Await(api.GetObjects(typeof(Score), none, null, null));
		Assert.Null(none.GetJsonResult());
	}

	[Fact]
	public void J32_ConnectionLostAndRecoveredFromTheProbe()
	{
		using (ParseServer server = new ParseServer())
		{
			// The probe's state outlives a scene, so the run starts from no network.
			api = Scene.Add<ParseRestApi>("Parse");
			ParseRestApi second = Scene.Add<ParseRestApi>("Parse 2");
			Until(() => !NetworkStatus.Instance.HasConnection);
			WWW.Redirect = url => server.Url + "/";
			NetworkStatus.Instance.OnApplicationPause();
			// Every listener hears of it.
			Until(() => api.ServiceAvailible && second.ServiceAvailible);
			Assert.True(NetworkStatus.HasConnectionHard());

			// The network goes: a pause makes the next probe come at once.
			WWW.Redirect = url => "http://127.0.0.1:9/";
			NetworkStatus.Instance.OnApplicationPause();
			Until(() => !api.ServiceAvailible);
			Assert.False(NetworkStatus.Instance.HasConnection);
		}
	}
}
