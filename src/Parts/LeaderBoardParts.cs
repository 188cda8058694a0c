using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using RalbeVex.Public;
using SimpleJSON;

public class FBFriend
{
	public string name;
	public int level;
}

/// <summary>
/// One leaderboard row: rank, name and level.
/// </summary>
public class U_LBPrefab : MonoBehaviour
{
	public Text m_Rank;
	public Text m_Name;
	public Text m_Level;

	public static void Update(U_LBPrefab row, FBFriend friend, int rank)
	{
		row.m_Rank.text = rank.ToString();
		row.m_Name.text = friend.name;
		row.m_Level.text = friend.level.ToString();
	}
}

namespace RalbeVex.Public
{
	public static class AY_Api
	{
		/// <summary>
		/// The leaderboard from the game's server, as rows of name and level.
		/// </summary>
		public static void GetNewLeaderBoards(string board, System.Action<List<FBFriend>> callback, bool withSelf, int level)
		{
			AY_GameServer.GetLeaderBoard(board, level, (string json) =>
			{
				List<FBFriend> rows = new List<FBFriend>();
				foreach (JSONNode node in JSONNode.Parse(json).Children)
				{
					FBFriend friend = new FBFriend();
					friend.name = node["name"].Value;
					friend.level = node["level"].AsInt;
					rows.Add(friend);
				}
				callback(rows);
			});
		}
	}
}
