/*
 * Lifecycle contract for a risk mini-game: initialize, show, close, dispose, and track the win
 * value.
 */
using System;

public interface IRiskGame {

    /// <summary>
    /// The closeView callback receives the risk result data once the view closes.
    /// </summary>
    void Show(RiskData data, Action<RiskResponseData> closeView);

    void Close();

    void Initialization(RiskGame type, string NameBaseGame, params object[] list);

    void DisposeController();

    int WinValue { get; set; }

}
