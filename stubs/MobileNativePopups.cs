// Stand-in for the native alert dialog plugin (TheNextFlow.UnityPlugins): the dialog is printed and kept until the host presses a button.
using System;
using UnityEngine;

namespace TheNextFlow.UnityPlugins
{
    public static class MobileNativePopups
    {
        private static string sAccept;
        private static string sCancel;
        private static Action sOnAccept;
        private static Action sOnCancel;

        static MobileNativePopups()
        {
            Engine.Resetting += Close;
        }

        public static bool IsOpen { get; private set; }

        public static string OpenMessage { get; private set; }

        public static void OpenAlertDialog(string title, string message, string accept, string cancel, Action onAccept, Action onCancel)
        {
            IsOpen = true;
            OpenMessage = message;
            sAccept = accept;
            sCancel = cancel;
            sOnAccept = onAccept;
            sOnCancel = onCancel;
            Console.WriteLine("DIALOG: " + message + " [" + accept + "] [" + cancel + "]");
        }

        // Host: presses the button with this text (case-insensitive) and runs its callback.
        public static void Press(string button)
        {
            if (!IsOpen)
            {
                Console.WriteLine("DIALOG: no dialog is open");
                return;
            }
            Action callback;
            if (string.Equals(button, sAccept, StringComparison.OrdinalIgnoreCase))
            {
                callback = sOnAccept;
            }
            else if (string.Equals(button, sCancel, StringComparison.OrdinalIgnoreCase))
            {
                callback = sOnCancel;
            }
            else
            {
                Console.WriteLine("DIALOG: no button \"" + button + "\" (buttons: [" + sAccept + "] [" + sCancel + "])");
                return;
            }
            Close();
            try
            {
                if (callback != null)
                {
                    callback();
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("Dialog callback exception: " + e);
                Engine.Exceptions.Add(e);
            }
        }

        private static void Close()
        {
            IsOpen = false;
            OpenMessage = null;
            sAccept = sCancel = null;
            sOnAccept = sOnCancel = null;
        }
    }
}
