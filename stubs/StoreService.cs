// Stand-in for the app store's billing: answers after 0.5 s, unpaid unless a test sets Paid.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Store
{
    public static class StoreService
    {
        private const float AnswerDelay = 0.5f;

        private class Request
        {
            public float wait = AnswerDelay;
            public Action answer;
        }

        private static readonly List<Request> sRequests = new List<Request>();
        private static readonly List<string> sOwned = new List<string>();

        static StoreService()
        {
            Engine.Tick += Update;
            Engine.Resetting += () =>
            {
                Paid = false;
                sOwned.Clear();
                sRequests.Clear();
            };
        }

        // Whether the player pays. Only a test's own call sets it.
        public static bool Paid { get; set; }

        public static void Purchase(string productId, Action<bool> onResult)
        {
            Console.WriteLine("STORE: purchase " + productId);
            sRequests.Add(new Request
            {
                answer = () =>
                {
                    bool paid = Paid;
                    if (paid && !sOwned.Contains(productId))
                    {
                        sOwned.Add(productId);
                    }
                    Console.WriteLine("STORE: purchase " + productId + " -> " + (paid ? "paid" : "not paid"));
                    onResult(paid);
                }
            });
        }

        public static void Restore(Action<IEnumerable<string>> onRestored)
        {
            Console.WriteLine("STORE: restore");
            sRequests.Add(new Request
            {
                answer = () =>
                {
                    string[] owned = sOwned.ToArray();
                    Console.WriteLine("STORE: restore -> [" + string.Join(", ", owned) + "]");
                    onRestored(owned);
                }
            });
        }

        private static void Update(float deltaTime, float unscaledDeltaTime)
        {
            foreach (Request request in sRequests.ToArray())
            {
                request.wait -= unscaledDeltaTime;
                if (request.wait > 0f)
                {
                    continue;
                }
                sRequests.Remove(request);
                try
                {
                    request.answer();
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("Store callback exception: " + e);
                    Engine.Exceptions.Add(e);
                }
            }
        }
    }
}
