/*
 * Serializable holder for a cloud build target name and build number.
 */
using System;

namespace Assets.game.scenes {
  [Serializable]
  class CloudBuildManifest {
    public string cloudBuildTargetName = string.Empty;
    public int buildNumber;
  }
}
