// Stands in for MadSocialInterface, the base of the sign-in wrappers: login answers with the device's local player id, achievements and scores are kept in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace Mad
{
    public abstract class MadSocialInterface : MonoBehaviour
    {
        private string _userId = string.Empty;
        private Dictionary<string, double> _achievements = new Dictionary<string, double>();
        private Dictionary<string, int> _scores = new Dictionary<string, int>();

        protected abstract string platformName { get; }

        public void initialized(Action<bool> callback)
        {
            StartCoroutine(nextFrame(() => callback(true)));
        }

        public void login(Action<bool> callback)
        {
            StartCoroutine(nextFrame(() =>
            {
                _userId = platformName + "_" + SystemInfo.deviceUniqueIdentifier;
                callback(true);
            }));
        }

        public string getUserId()
        {
            return _userId;
        }

        public void laodAchievementInfo(Action<IAchievement[]> callback)
        {
            List<IAchievement> list = new List<IAchievement>();
            foreach (KeyValuePair<string, double> achievement in _achievements)
            {
                list.Add(new Achievement());
            }
            StartCoroutine(nextFrame(() => callback(list.ToArray())));
        }

        public void sendAchievement(string name, string achievementId, double progress, Action<bool> callback)
        {
            double kept;
            if (!_achievements.TryGetValue(achievementId, out kept) || kept < progress)
                _achievements[achievementId] = progress;
            StartCoroutine(nextFrame(() => callback(true)));
        }

        public void sendLeaderboard(string name, string leaderboardId, int score, Action<bool> callback)
        {
            int kept;
            if (!_scores.TryGetValue(leaderboardId, out kept) || kept < score)
                _scores[leaderboardId] = score;
            StartCoroutine(nextFrame(() => callback(true)));
        }

        public void showAchievementUi()
        {
            foreach (KeyValuePair<string, double> achievement in _achievements)
            {
                Debug.Log(platformName + " achievement " + achievement.Key + ": " + achievement.Value);
            }
        }

        public void showLeaderboardUi()
        {
            foreach (KeyValuePair<string, int> score in _scores)
            {
                Debug.Log(platformName + " leaderboard " + score.Key + ": " + score.Value);
            }
        }

        private IEnumerator nextFrame(Action answer)
        {
            yield return null;
            answer();
        }

        private class Achievement : IAchievement
        {
        }
    }
}
