/*
 * Exposes LKFController's version, data path and Modelljahr limits as static properties. Each one
 * is mirrored by an underscore-prefixed instance property that forwards to the static one, so
 * setting _DataPath on any instance changes the path seen by every caller.
 */
using System;
using prirotec.c;

namespace prirotec.LKF
{
    public class Controller
    {
        public static string Version { get { return LKFController.Version; } }

        public string _Version { get { return Controller.Version; } }

        public static string DataPath { get { return LKFController.DataPath; } set { LKFController.DataPath = value; } }

        public string _DataPath { get { return Controller.DataPath; } set { Controller.DataPath = value; } }

        public static uint ModelljahrMinimum { get { return LKFController.ModelljahrMinimum; } }

        public uint _ModelljahrMinimum { get { return Controller.ModelljahrMinimum; } }

        public static uint ModelljahrMaximum { get { return LKFController.ModelljahrMaximum; } }

        public uint _ModelljahrMaximum { get { return Controller.ModelljahrMaximum; } }
    }
}
