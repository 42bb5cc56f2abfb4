/*
 * Connects a jackpot data source to its view: the constructor subscribes UpdateJackpot, SetView
 * shows the current value at once, and values that arrive before a view exists are dropped.
 */
using TMPro;
using UnityEngine;

public class JackpotController
{
    private JackpotCommunication _communicator;
    private JackpotView _view;

    public JackpotController(JackpotCommunication communicator)
    {
        _communicator = communicator;
        _communicator.GetTotalBetAsync(UpdateJackpot);
    }

    public void SetView(JackpotView view)
    {
        _view = view;
        UpdateJackpot(_communicator.CurrentTotalBet);
    }

    public void SpendMoney(int count)
    {
        _communicator.Spend(count);
    }

    private void UpdateJackpot(int updateValue)
    {
        if (_view != null)
            _view.textAllJackpot.text = updateValue.ToString();
    }
}
