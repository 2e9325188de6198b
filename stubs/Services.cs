// Stand-ins for the services the game signs in to and buys from (not their code). There is no
// sign-in service here: Social answers false and prints what it was asked. The store answers
// unpaid; only a test's own call may set StoreStandIn.answerPaid.
using System;

namespace UnityEngine
{
    public static class Social
    {
        public class LocalUser
        {
            public void Authenticate(Action<bool> callback)
            {
                Debug.Log("sign-in: no service here");
                callback(false);
            }
        }

        public static LocalUser localUser = new LocalUser();

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Debug.Log("sign-in: no service to report " + achievementID + " " + progress);
            callback(false);
        }

        public static void ShowAchievementsUI() { Debug.Log("sign-in: no service to show achievements"); }
    }

    public static class StoreStandIn
    {
        public static bool answerPaid;

        public static bool Buy(string product)
        {
            Debug.Log("store: " + product + (answerPaid ? " paid" : " not paid"));
            return answerPaid;
        }
    }
}
