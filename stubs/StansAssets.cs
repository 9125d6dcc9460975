// Stand-in for Stan's Assets (Foundation, Android Native legacy billing settings, Ultimate Mobile):
// local sign-in, achievements and leaderboards kept in memory, saved games in one local file
// (savedgames.json in Application.persistentDataPath), notifications kept as a pending list, and a
// store that answers every payment unpaid unless a test called UM_InAppService.SetPaid first.
// A new unlock, a sent score and a scheduled notification each print one line to Engine.Log.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;
using SA.Foundation.Templates;

namespace SA.Foundation.Templates
{
    public class SA_Error
    {
        public SA_Error(int code, string message)
        {
            Code = code;
            Message = message;
        }

        public int Code { get; }
        public string Message { get; }
        public string FullMessage => Code + "::" + Message;
    }

    public interface SA_iResult
    {
        SA_Error Error { get; }
        bool IsSucceeded { get; }
    }

    public class SA_Result : SA_iResult
    {
        public SA_Result() { }

        public SA_Result(SA_Error error) { Error = error; }

        public SA_Error Error { get; }
        public bool IsSucceeded => Error == null;
    }
}

namespace SA.Foundation.Patterns
{
    public abstract class SA_ScriptableSingleton<T> : ScriptableObject where T : SA_ScriptableSingleton<T>
    {
        static T instance;

        /// <summary>
        /// The first call creates a blank instance, whereas the plug-in loads its saved settings
        /// asset, so lists such as AN_Settings.InAppProducts start empty here unless code fills
        /// them.
        /// </summary>
        public static T Instance => instance ??= CreateInstance<T>();
    }
}

namespace SA.Android.Vending.Billing
{
    public enum AN_ProductType { Product = 0 }

    public class AN_Product
    {
        /// <summary>
        /// The product id and type are dropped here, whereas the plug-in keeps them on the product.
        /// </summary>
        public AN_Product(string productId, AN_ProductType type)
        {
        }

        public string Title { get; set; }
        public string LocalizedPrice { get; set; } = "";
    }
}

namespace SA.Android
{
    public class AN_Settings : SA.Foundation.Patterns.SA_ScriptableSingleton<AN_Settings>
    {
        public List<SA.Android.Vending.Billing.AN_Product> InAppProducts = new List<SA.Android.Vending.Billing.AN_Product>();
    }
}

namespace SA.CrossPlatform.GameServices
{
    public interface UM_iSignInClient
    {
        void SingIn(Action<SA_Result> callback);
    }

    public interface UM_iAchievementsClient
    {
        void Unlock(string achievementId, Action<SA_Result> callback);
        void ShowUI();
        void ShowUI(Action<SA_Result> callback);
    }

    public interface UM_iLeaderboardsClient
    {
        void SubmitScore(string leaderboardId, long score, ulong context, Action<SA_Result> callback);
        void ShowUI(Action<SA_Result> callback);
    }

    public interface UM_iSavedGameMetadata
    {
        string Name { get; }
    }

    public class UM_SavedGamesMetadataResult : SA_Result
    {
        public List<UM_iSavedGameMetadata> Snapshots { get; } = new List<UM_iSavedGameMetadata>();
    }

    public class UM_SavedGameDataLoadResult : SA_Result
    {
        public UM_SavedGameDataLoadResult(byte[] data) { Data = data; }

        public UM_SavedGameDataLoadResult(SA_Error error) : base(error) { }

        public byte[] Data { get; }
    }

    public interface UM_iSavedGamesClient
    {
        void FetchSavedGames(Action<UM_SavedGamesMetadataResult> callback);
        void SaveGame(string name, byte[] data, Action<SA_Result> callback);
        void LoadGameData(UM_iSavedGameMetadata game, Action<UM_SavedGameDataLoadResult> callback);
    }

    public static class UM_GameService
    {
        public static UM_iSignInClient SignInClient { get; } = new UM_SignInClient();
        public static UM_iAchievementsClient AchievementsClient { get; } = new UM_AchievementsClient();
        public static UM_iLeaderboardsClient LeaderboardsClient { get; } = new UM_LeaderboardsClient();
        public static UM_iSavedGamesClient SavedGamesClient { get; } = new UM_SavedGamesClient();
    }

    // Signs in the one local player.
    public class UM_SignInClient : UM_iSignInClient
    {
        public void SingIn(Action<SA_Result> callback)
        {
            callback?.Invoke(new SA_Result());
        }
    }

    public class UM_AchievementsClient : UM_iAchievementsClient
    {
        public static readonly HashSet<string> Unlocked = new HashSet<string>();

        public void Unlock(string achievementId, Action<SA_Result> callback)
        {
            if (Unlocked.Add(achievementId)) Engine.Log.WriteLine("achievement unlocked: " + achievementId);
            callback?.Invoke(new SA_Result());
        }

        public void ShowUI() => ShowUI(null);

        /// <summary>
        /// Nothing is shown here and the callback gets success at once, whereas the plug-in opens
        /// the platform's achievements screen.
        /// </summary>
        public void ShowUI(Action<SA_Result> callback) => callback?.Invoke(new SA_Result());
    }

    public class UM_LeaderboardsClient : UM_iLeaderboardsClient
    {
        public static readonly Dictionary<string, long> BestScores = new Dictionary<string, long>();

        public void SubmitScore(string leaderboardId, long score, ulong context, Action<SA_Result> callback)
        {
            if (!BestScores.TryGetValue(leaderboardId, out long best) || score > best)
                BestScores[leaderboardId] = score;
            Engine.Log.WriteLine($"leaderboard {leaderboardId}: {score}");
            callback?.Invoke(new SA_Result());
        }

        public void ShowUI(Action<SA_Result> callback) => callback?.Invoke(new SA_Result());
    }

    public class UM_SavedGamesClient : UM_iSavedGamesClient
    {
        class Metadata : UM_iSavedGameMetadata
        {
            public string Name { get; set; }
        }

        static string FilePath => Path.Combine(Application.persistentDataPath, "savedgames.json");

        static Dictionary<string, byte[]> Read() => File.Exists(FilePath)
            ? JsonConvert.DeserializeObject<Dictionary<string, byte[]>>(File.ReadAllText(FilePath))
            : new Dictionary<string, byte[]>();

        public void FetchSavedGames(Action<UM_SavedGamesMetadataResult> callback)
        {
            var result = new UM_SavedGamesMetadataResult();
            foreach (var name in Read().Keys)
                result.Snapshots.Add(new Metadata { Name = name });
            callback(result);
        }

        public void SaveGame(string name, byte[] data, Action<SA_Result> callback)
        {
            var games = Read();
            games[name] = data;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(games));
            callback(new SA_Result());
        }

        public void LoadGameData(UM_iSavedGameMetadata game, Action<UM_SavedGameDataLoadResult> callback)
        {
            callback(Read().TryGetValue(game.Name, out var data)
                ? new UM_SavedGameDataLoadResult(data)
                : new UM_SavedGameDataLoadResult(new SA_Error(1, "No saved game named " + game.Name)));
        }
    }
}

namespace SA.CrossPlatform.InApp
{
    public interface UM_iProduct
    {
        string Price { get; }
    }

    public enum UM_TransactionState { Purchased, Deferred, Failed }

    public interface UM_iTransaction
    {
        string ProductId { get; }
        UM_TransactionState State { get; }
    }

    public interface UM_iTransactionObserver
    {
        void OnTransactionUpdated(UM_iTransaction transaction);
    }

    public interface UM_iInAppClient
    {
        List<UM_iProduct> Products { get; }
        void Connect(Action<SA_iResult> callback);
        void SetTransactionObserver(UM_iTransactionObserver observer);
        void AddPayment(string productId);
        void FinishTransaction(UM_iTransaction transaction);
    }

    public static class UM_InAppService
    {
        static readonly HashSet<string> paid = new HashSet<string>();

        public static UM_iInAppClient Client { get; } = new InAppClient();

        // Stand-in only, for tests: the next AddPayment of this product answers Purchased (once).
        public static void SetPaid(string productId) => paid.Add(productId);

        class Product : UM_iProduct
        {
            public string Price { get; set; }
        }

        class Transaction : UM_iTransaction
        {
            public string ProductId { get; set; }
            public UM_TransactionState State { get; set; }
        }

        class InAppClient : UM_iInAppClient
        {
            UM_iTransactionObserver observer;

            public List<UM_iProduct> Products { get; } = new List<UM_iProduct>();

            /// <summary>
            /// This succeeds at once without a store, and each product is built from an AN_Settings
            /// entry and carries only its LocalizedPrice, whereas the plug-in asks the platform
            /// store for the product details.
            /// </summary>
            public void Connect(Action<SA_iResult> callback)
            {
                Products.Clear();
                foreach (var p in SA.Android.AN_Settings.Instance.InAppProducts)
                    Products.Add(new Product { Price = p.LocalizedPrice });
                callback(new SA_Result());
            }

            public void SetTransactionObserver(UM_iTransactionObserver observer) => this.observer = observer;

            public void AddPayment(string productId)
            {
                var state = paid.Remove(productId) ? UM_TransactionState.Purchased : UM_TransactionState.Failed;
                observer?.OnTransactionUpdated(new Transaction { ProductId = productId, State = state });
            }

            /// <summary>
            /// This does nothing here, whereas the plug-in reports the transaction to the store as
            /// finished.
            /// </summary>
            public void FinishTransaction(UM_iTransaction transaction)
            {
            }
        }
    }
}

namespace SA.CrossPlatform.Notifications
{
    public class UM_Notification
    {
        public string Title { get; private set; }
        public string Body { get; private set; }

        public void SetTitle(string title) => Title = title;

        public void SetBody(string body) => Body = body;
    }

    public interface UM_iNotificationTrigger
    {
    }

    public class UM_TimeIntervalNotificationTrigger : UM_iNotificationTrigger
    {
        public UM_TimeIntervalNotificationTrigger(long interval) { Interval = interval; }

        public long Interval { get; }
    }

    public class UM_NotificationRequest
    {
        public UM_NotificationRequest(int identifier, UM_Notification content, UM_iNotificationTrigger trigger)
        {
            Identifier = identifier;
            Content = content;
            Trigger = trigger;
        }

        public int Identifier { get; }
        public UM_Notification Content { get; }
        public UM_iNotificationTrigger Trigger { get; }
    }

    public interface UM_iNotificationsClient
    {
        void AddNotificationRequest(UM_NotificationRequest request, Action<SA_Result> callback);
        void RemoveAllPendingNotifications();
    }

    public static class UM_NotificationCenter
    {
        public static UM_iNotificationsClient Client { get; } = new UM_NotificationsClient();
    }

    // A request replaces a pending one with the same identifier, as on the devices.
    public class UM_NotificationsClient : UM_iNotificationsClient
    {
        public static readonly List<UM_NotificationRequest> Pending = new List<UM_NotificationRequest>();

        public void AddNotificationRequest(UM_NotificationRequest request, Action<SA_Result> callback)
        {
            Pending.RemoveAll(r => r.Identifier == request.Identifier);
            Pending.Add(request);
            var interval = (request.Trigger as UM_TimeIntervalNotificationTrigger)?.Interval;
            Engine.Log.WriteLine($"notification {request.Identifier} in {interval} s: {request.Content.Title} / {request.Content.Body}");
            callback?.Invoke(new SA_Result());
        }

        public void RemoveAllPendingNotifications() => Pending.Clear();
    }
}

namespace SA.CrossPlatform.UI
{
    public static class UM_ReviewController
    {
        /// <summary>
        /// No prompt is shown here, whereas the plug-in asks the platform to show its rating
        /// dialog.
        /// </summary>
        public static void RequestReview() { }
    }
}

namespace SA.CrossPlatform.Cloud
{
    // Imported by src/ but nothing in it is used; the namespace only has to exist.
    public static class UM_CloudPlaceholder
    {
    }
}
