/*
 * Maps a sensor model string to the GenICam node names for horizontal and vertical binning, and to
 * whether both axes must be set together. Each listed model is built once at type initialization,
 * and Resolve hands out that same instance on every lookup.
 */
using System;
using System.Collections.Generic;

namespace Cameras.Hikrobot;

/// <summary>
/// Hikrobot 机型选项：决定各机型 binning 所用的 GenICam 节点名。
/// 各字段先全部初始化为「默认机型」节点名，再按机型覆盖少数差异项。
/// </summary>
internal sealed class HikrobotModelOption {
    /// <summary>默认机型。</summary>
    private static readonly HikrobotModelOption Default = CreateDefault();

    /// <summary>机型名 → 选项表；未列出机型回退到 <see cref="Default"/>。</summary>
    private static readonly IReadOnlyDictionary<string, HikrobotModelOption> Models =
        new Dictionary<string, HikrobotModelOption>(StringComparer.Ordinal) {
            ["MV-CH120-60UM"] = CreateLinkedBinningModel(),
            // MV-CS013-60GN 使用 Decimation 节点代替 Binning 节点
            ["MV-CS013-60GN"] = CreateMvCs01360Gn(),
            ["FS-G120-UMN"] = CreateLinkedBinningModel()
        };

    /// <summary>
    /// Private setters confine changes to the factory methods, so the shared instances returned by
    /// Resolve stay as built.
    /// </summary>
    public string HorizontalBinningNodeName { get; private set; }
    public string VerticalBinningNodeName { get; private set; }

    /// <summary>是否需要同步横向与纵向 binning。</summary>
    public bool SynchronizeBinning { get; private set; }

    /// <summary>按传感器 / 机型字符串解析 options；未知机型回退到 Default。</summary>
    public static HikrobotModelOption Resolve(string sensorModel) {
        // Null or empty models skip the lookup, and matching is ordinal, so any difference in case
        // or spacing also falls back to the default nodes.
        if (!string.IsNullOrEmpty(sensorModel)
            && Models.TryGetValue(sensorModel, out var option))
            return option;
        return Default;
    }

    private static HikrobotModelOption CreateDefault() => new() {
        HorizontalBinningNodeName = "BinningHorizontal",
        VerticalBinningNodeName = "BinningVertical"
    };

    private static HikrobotModelOption CreateLinkedBinningModel() {
        var option = CreateDefault();
        option.SynchronizeBinning = true;
        return option;
    }

    /// <summary>
    /// Builds on the linked model, so this model keeps synchronized binning while both node names
    /// switch to decimation.
    /// </summary>
    private static HikrobotModelOption CreateMvCs01360Gn() {
        var option = CreateLinkedBinningModel();
        option.HorizontalBinningNodeName = "DecimationHorizontal";
        option.VerticalBinningNodeName = "DecimationVertical";
        return option;
    }
}
