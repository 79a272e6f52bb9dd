// Stand-in for the backend's "Tasks", "StoryTasks", "Achievements", "Tutorial" and "Booster"
// services: the task and achievement catalogs from data/tasks.json, each player's tasks, story
// tasks, reached achievement levels, tutorial steps and booster count in memory.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServerStub
{
	public class TasksHandler
	{
		/// <summary>One player's task state; a player starts from data/tasks.json "new_player".</summary>
		private class Progress
		{
			public readonly List<JObject> Tasks = new List<JObject>();
			public readonly List<JObject> StoryTasks = new List<JObject>();
			public readonly Dictionary<int, int> Achievements = new Dictionary<int, int>();
			public readonly Dictionary<string, int> TutorialSteps = new Dictionary<string, int>();
			public int Boosters;
		}

		private readonly GameServer _server;
		private readonly JObject _data;
		private readonly Dictionary<int, Progress> _players = new Dictionary<int, Progress>();
		private int _nextTaskId = 1;

		public TasksHandler(GameServer server)
		{
			_server = server;
			_data = JObject.Parse(File.ReadAllText(Path.Combine(server.DataFolder, "tasks.json")));
		}

		public void Register()
		{
			_server.Register("Tasks", "getTasks", c => Public(_data["tasks"]));
			_server.Register("Tasks", "getUserTasksAndProgress", c => new JArray(ProgressOf(c.Me).Tasks));
			_server.Register("Tasks", "finishTask", c => Finish(c.Me, ProgressOf(c.Me).Tasks, "tasks", c.Int(0)));
			_server.Register("StoryTasks", "getStoryTasksInfo", c => new JObject { ["Tasks"] = new JArray(ProgressOf(c.Me).StoryTasks) });
			_server.Register("StoryTasks", "finishStoryTask", c => Finish(c.Me, ProgressOf(c.Me).StoryTasks, "story_tasks", c.Int(0)));
			_server.Register("Achievements", "getAchievements", c => _data["achievements"]);
			_server.Register("Achievements", "getUserAchievements", c => JObject.FromObject(ProgressOf(c.Me).Achievements));
			_server.Register("Achievements", "reachAchievement", c =>
			{
				var levels = ProgressOf(c.Me).Achievements;
				levels[c.Int(0)] = System.Math.Max(levels.GetValueOrDefault(c.Int(0)), c.Int(1));
				return true;
			});
			_server.Register("Tutorial", "getTutorialProgress", c => TutorialProgress(c.Me));
			_server.Register("Booster", "getBoosterCount", c => new JObject { ["Count"] = ProgressOf(c.Me).Boosters });
		}

		/// <summary>The catalog without the server-only keys (starting with "_").</summary>
		private static JArray Public(JToken list) =>
			new JArray(list.Cast<JObject>().Select(o => new JObject(o.Properties().Where(p => !p.Name.StartsWith("_")))));

		private JObject Definition(string list, int id) => _data[list].Cast<JObject>().FirstOrDefault(o => (int)o["Id"] == id);

		private Progress ProgressOf(User u)
		{
			if (_players.TryGetValue(u.Id, out var p))
				return p;
			p = new Progress();
			var start = (JObject)_data["new_player"].DeepClone();
			// A device of "device_players" has its lists in place of the new player's (e.g. a tutorial running).
			if (_data["device_players"]?[u.DeviceId] is JObject seed)
				start.Merge(seed, new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Replace });
			foreach (int id in start["tasks"])
				Give(u, p.Tasks, "tasks", id);
			foreach (int id in start["story_tasks"])
				Give(u, p.StoryTasks, "story_tasks", id);
			foreach (var tutorial in _data["tutorials"])
			{
				string id = (string)tutorial["Id"];
				bool started = start["tutorials"].Any(t => (string)t == id);
				p.TutorialSteps[id] = started ? 0 : tutorial["Steps"].Count();
			}
			p.Boosters = (int)start["boosters"];
			_players[u.Id] = p;
			return p;
		}

		/// <summary>A task given now: Count is the player's counter (the task's "_stat") at this moment.</summary>
		private void Give(User u, List<JObject> tasks, string list, int taskId)
		{
			var def = Definition(list, taskId);
			float count = def["_stat"] != null ? u.Statistics.GetValueOrDefault((string)def["_stat"]) : 0;
			var task = new JObject { ["Id"] = list == "tasks" ? _nextTaskId++ : taskId, ["TaskId"] = taskId, ["Count"] = count, ["Progress"] = 0 };
			if (list == "story_tasks")
			{
				task["Action"] = def["Action"];
				task["Target"] = def["Target"];
				task["Reward"] = def["Reward"];
			}
			tasks.Add(task);
		}

		/// <summary>Grants the task's reward ("premium:N" or "ingame:N"), removes it and gives its "Next" task; false for a task the player doesn't have.</summary>
		private JToken Finish(User u, List<JObject> tasks, string list, int id)
		{
			var task = tasks.FirstOrDefault(t => (int)t["Id"] == id);
			if (task == null)
				return false;
			var def = Definition(list, (int)task["TaskId"]);
			string[] reward = ((string)def["Reward"] ?? "").Split(':');
			if (reward.Length == 2 && int.TryParse(reward[1], out int amount))
			{
				if (reward[0] == "premium")
					u.Premium += amount;
				else if (reward[0] == "ingame")
					u.Money += amount;
			}
			tasks.Remove(task);
			if (def["Next"] != null)
				Give(u, tasks, list, (int)def["Next"]);
			return true;
		}

		private JArray TutorialProgress(User u)
		{
			var steps = ProgressOf(u).TutorialSteps;
			return new JArray(_data["tutorials"].Select(t =>
			{
				string id = (string)t["Id"];
				var all = (JArray)t["Steps"];
				int step = steps[id];
				var progress = new JObject { ["Id"] = id, ["Step"] = step, ["Finished"] = step >= all.Count };
				if (step < all.Count)
				{
					progress["Actions"] = all[step]["Actions"];
					progress["Buttons"] = all[step]["Buttons"];
				}
				return progress;
			}));
		}
	}
}
