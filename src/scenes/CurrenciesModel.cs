/*
 * Header model for the currencies bar. It holds back-button visibility plus gold and ticket models
 * that track account atoms. A currency can be frozen so that its displayed amount holds a snapshot
 * while the account value changes underneath. For example, gold is 100 at FreezeAmounts, the
 * account then reaches 150, and the bar shows 100 until UpdateAmounts makes amount follow the real
 * 150 again.
 */
using System;
using Assets.game.logic.account;
using Assets.game.views.currencies;
using CodeWriter.Async;
using CodeWriter.Unity;

namespace Assets.game.scenes {
  class CurrenciesModel : ICurrenciesModel {
    /// <summary>
    /// A field initializer runs before the constructor body, so m_account is ready when the
    /// currency models are built.
    /// </summary>
    private readonly IAccount m_account = Locator.Resolve<IAccount>();
    
    Atom<bool> m_backVisible;
    CurrencyModel m_goldModel;
    CurrencyModel m_ticketModel;

    public Action onBackClick;

    public
    CurrenciesModel(Action<string> onAddCurrency) {
      m_backVisible = Atom.Value(false);
      // Computed atom that always yields false.
      badInternet = Atom.Func(() => false);

      m_goldModel = new CurrencyModel("gold", m_account.gold);
      // Only tickets get an add handler; for gold, OnAddClick invokes nothing.
      m_ticketModel = new CurrencyModel("ticket", m_account.tickets) { onAddClick = onAddCurrency };
    }

    public IAtom<bool>
    backVisible => m_backVisible;
    
    public IAtom<bool>
    badInternet { get; private set; }

    public ICurrencyModel
    goldModel => m_goldModel;

    public ICurrencyModel
    ticketModel => m_ticketModel;

    public void
    FreezeAmounts() {
      m_goldModel.FreezeAmount();
      m_ticketModel.FreezeAmount();
    }

    public void
    UpdateAmounts() {
      m_goldModel.UpdateAmount();
      m_ticketModel.UpdateAmount();
    }
    
    public void
    SetBackVisible(bool visible) {
      m_backVisible.value = visible;
    }

    public void
    SetTicketVisible(bool visible) {
      m_ticketModel.SetVisible(visible);
    }

    public void
    SetGoldVisible(bool visible) {
      m_goldModel.SetVisible(visible);
    }

    public void 
    OnBackClick() {
      onBackClick?.Invoke();
    }
  }

  class CurrencyModel : ICurrencyModel {
    Atom<bool> m_visible;
    Atom<bool> m_frozen;
    IAtom<int> m_realAmount;
    Atom<int> m_displayAmount;
    
    public Action<string> onAddClick;

    public
    CurrencyModel(string name, IAtom<int> amount) {
      m_visible = Atom.Value(false);
      m_frozen = Atom.Value(false);

      m_realAmount = amount;
      // Initial snapshot; it is only read while frozen.
      m_displayAmount = Atom.Value(amount.value);

      this.name = Atom.Value(name);

      // Switches between the snapshot and the live account value depending on the frozen flag.
      this.amount = Atom.Func(() => m_frozen.value 
          ? m_displayAmount.value 
          : m_realAmount.value
      );
    }

    public IAtom<bool>
    visible => m_visible;

    public IAtom<int>
    amount { get; private set; }

    public IAtom<string>
    name { get; private set; }

    public void
    FreezeAmount() {
      m_frozen.value = true;
      m_displayAmount.value = m_realAmount.value;
    }

    public void 
    UpdateAmount() {
      // Unfreezing does not clear the snapshot; the next FreezeAmount overwrites it.
      m_frozen.value = false;
    }
    

    public void
    SetVisible(bool visible) {
      m_visible.value = visible;
    }

    public void
    OnAddClick() {
      onAddClick?.Invoke(name.value);
    }
  }
}
