/*
 * Task that synchronously loads a JSON TextAsset from Resources, parses it into static game data
 * and hands the result to the callback given at construction. It completes within Start, or fails
 * when parsing yields null.
 */
using System;
using Games.Heroes.Core;
using Framework.Common.Tasks;
using Framework.GameCore.Data;
using UnityEngine;

namespace App.InitTasks
{
    public class StaticGameDataLoadTask : TaskBase
    {
        private string _path;
        private Action<StaticGameDataBase> _callback;

        public StaticGameDataLoadTask(string path, Action<StaticGameDataBase> callback)
        {
            _path = path;
            _callback = callback;
        }

        public override void Start()
        {
            base.Start();

            TextAsset textAsset = Resources.Load<TextAsset>(_path);
			StaticGameDataJsonParser parser = new StaticGameDataJsonParser();
            StaticGameDataBase staticGameData = parser.Parse(textAsset.text);
            
            if (staticGameData == null)
            {
                Fail();
                return;
            }
            
            // The callback runs before Complete, so the data is in place by the time the task
            // reports completion.
            _callback(staticGameData);
            
            Debug.Log("StaticGameDataLoader complete");
            
            Complete();
        }

        public override void Dispose()
        {
            base.Dispose();

            // The callback is dropped only after the base teardown.
            _callback = null;
        }
    }
}
