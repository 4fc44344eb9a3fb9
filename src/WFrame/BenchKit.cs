using System;
using UnityEngine;

namespace WFrame {
    /// <summary>
    /// A tool tray: the BenchTools under it. Tools are marked done by name; the bench is done once
    /// every tool is.
    /// </summary>
    public class BenchKit : MonoBehaviour {

        /// <summary> Shows the bench, sliding it in when it has an ActionKit. </summary>
        public void ShowUI() {
            gameObject.SetActive(true);
            ActionKit kit = GetComponent<ActionKit>();
            if (null != kit) {
                kit.MoveIn();
            }
        }

        public BenchTool FindTool(string toolName) {
            foreach (BenchTool tool in GetComponentsInChildren<BenchTool>(true)) {
                if (tool.name == toolName) {
                    return tool;
                }
            }
            return null;
        }

        /// <summary> Marks the named tool done; callback runs only when it was not done yet. </summary>
        public void SetToolDone(string toolName, Action<BenchTool> callback = null) {
            BenchTool tool = FindTool(toolName);
            if (null != tool && tool.SetDone() && callback != null) {
                callback(tool);
            }
        }

        /// <summary> True when the bench has tools and all of them are done. </summary>
        public bool CheckToolAllDone() {
            BenchTool[] tools = GetComponentsInChildren<BenchTool>(true);
            foreach (BenchTool tool in tools) {
                if (!tool.isDone) {
                    return false;
                }
            }
            return tools.Length > 0;
        }

        public void ForeachTool(Action<BenchTool> action) {
            foreach (BenchTool tool in GetComponentsInChildren<BenchTool>(true)) {
                action(tool);
            }
        }
    }
}
