/*
 * Holds player records. The constructor creates one record with a fixed name and makes it the
 * active player, so after construction m_ActivePlayer is set and GetNumPlayers returns one.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

    public class PlayerManager
	{
		public PlayerRecord m_ActivePlayer;
		private List<PlayerRecord> m_Nodes = new List<PlayerRecord>();


		public PlayerManager()
		{
			PlayerRecord player = new PlayerRecord();
			player.SetName("Sam");
			m_Nodes.Add(player);
			m_ActivePlayer = player;
		}

		public int GetNumPlayers()
		{
			return(m_Nodes.Count);
		}
		
	}


    public class PlayerRecord
		{
		private string m_PlayerName;
		public int score;
		public string id;

		public PlayerRecord()
			{
			}

		public string GetName()
			{
			return(m_PlayerName);
			}

		public void SetName(string name)
			{
			m_PlayerName = name;
			}
		}
