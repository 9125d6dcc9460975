/*
 * Static wrappers around the cross-platform game service clients for sign-in, achievements and the
 * leaderboard. Result callbacks are left empty, and the unlock and score calls swallow any
 * exception.
 */
using UnityEngine;
using System;
using SA.CrossPlatform.GameServices;
using SA.Foundation.Templates;

public class GameService {
    public static void SignIn()
    {
        // The sign-in result is ignored.
        UM_GameService.SignInClient.SingIn((SA_Result result) => {
        });
    }

    public static void Achievement (Enums.Achievement achievement) {
        switch (achievement) {
            case Enums.Achievement.CHZ_COUNT: {
                    try {
                        UM_iAchievementsClient client = UM_GameService.AchievementsClient;
                        // One achievement is unlocked per full group of three open areas: openArea
                        // 7 gives i = 0 and 1, so two IDs from Const.AchievementId.
                        for (int i = 0; i < AreaManager.instance.openArea / 3; ++i) {
                            client.Unlock(Const.AchievementId(i), (SA_Result result) => {
                            });
                        }
                    } catch (Exception) {
                    }
                }
                break;
        }
    }

    public static void ShowAchievement () {
        UM_iAchievementsClient client = UM_GameService.AchievementsClient;
        client.ShowUI();
    }

    public static void Leaderboard (int score) {
        
        try {
            UM_iLeaderboardsClient client = UM_GameService.LeaderboardsClient;
            client.SubmitScore(Const.LeaderboardId(), score, 0, (SA_Result result) => {
            });
        } catch (Exception) {
        }
    }

    public static void ShowLeaderboard () {
        UM_iLeaderboardsClient client = UM_GameService.LeaderboardsClient;
        client.ShowUI((SA_Result result) => {
        });
    }
}
