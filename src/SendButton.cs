/*
 * Base for the buttons that place units on one track of the planning panel. In Awake it creates
 * the model that the subclass supplies for the owning corner's colour, parents it under the button
 * at half scale and hides it. SetCounter then decides what is visible: the model and counter while
 * units are assigned, and the ghost placeholder when none are.
 */
using UnityEngine;

public abstract class SendButton : CornerButton {

    public PlanningPanel Panel;
    public int Track;
    public TDcounterClass Counter;
    private GameObject Model = null;
    public GameObject Ghost;
    public SelectCircle Circle;
    public TextMesh Loses;

    protected abstract GameObject GetModel( PlayerColor color );

    public abstract void UpdateLevel();

    private void Awake() {
        // Panel and its corner must already be assigned, because the colour is read here.
        LoadFighterModel( Panel.Panel.Color );
    }

    public void Select() {
        Circle.Show();
    }

    public void UnSelect() {
        Circle.Hide();
    }

    private void LoadFighterModel( PlayerColor color ) {        
        Model = GetModel( color );
        
        Model.transform.parent = transform;
        Model.transform.localPosition = Vector3.zero;

        Model.transform.localScale = Vector3.one * 0.5f;
        Model.transform.localRotation = Quaternion.identity;
        
        Model.SetActive(false);    
    }

    public void SetCounter( int counter ) {
        Counter.setCounterValue( counter );

        // Model and counter object follow the count. For example, a count of 0 hides both and also
        // hides the selection circle.
        if ( Model != null ) {
            Model.SetActive( counter != 0 );
            Counter.gameObject.SetActive( counter != 0 );
        }

        // The ghost follows the counter only before phase 3; from then on it keeps its state.
        if ( TowerDefense.GetPhase() < 3 ) 
            Ghost.SetActive( counter == 0 );

        if ( counter == 0 )
            Circle.Hide();
    }

    public void HideLoses() {
        Loses.gameObject.SetActive( false );
    }

    public void SetLoses( int loses ) {               
        if ( loses != 0 ) {
            Loses.gameObject.SetActive( true );
            Loses.text = loses.ToString();

            // With losses and no units left, the ghost appears to mark the emptied slot.
            if ( Counter.currentValue == 0 )
                Ghost.SetActive( true );
        }
        else {
            Loses.gameObject.SetActive( false );
        }
    }

    public void ShowModel() {
        if ( Model != null )
            Model.SetActive( true );
    }

    public void HideModel() {
        if ( Model != null )
            Model.SetActive(false);
    }

    public void ShowGhost() {
        if ( Ghost != null )
            Ghost.SetActive(true);
    }

    public void HideGhost() {
        if ( Ghost != null )
            Ghost.SetActive(false);
    }

}
