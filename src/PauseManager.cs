/*
 * Runs a pause menu driven by directional, OK and cancel input: enabling the object freezes game
 * time, and disabling it restores the saved time scale. Each frame UpdateNX reads input and moves
 * a cursor inside the panel that p_mainID names: the main pause list, configuration, or the
 * back-to-title confirmation. On OK or cancel it switches panels and invokes the matching UI
 * button's onClick. SelectNX then copies the cursor into the EventSystem selection. The cursor
 * lives in four enum fields, and menuItems is a cached list of UI objects indexed by ButtonList,
 * filled by InitNX on the first enable.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PauseManager : MonoBehaviour
{
    /// <summary>
    /// Selects the active panel; the three fields below keep each panel's own cursor row.
    /// </summary>
    private PauseMain p_mainID;
    private PauseMenu p_menuID;
    private Configration c_menuID;
    private Titleback t_backID;

    /// <summary>
    /// In each cursor enum, MIN and MAX are sentinels one step outside the real rows, so a cursor
    /// that steps past either end can be wrapped.
    /// </summary>
    private enum PauseMain
    {
        MIN = -1,
        PauseMenu,
        Config,
        TitleBack,
        MAX
    }

    private enum PauseMenu
    {
        MIN = -1,
        RESUME,
        CONFIGRATION,
        BACK_TO_TITLE,
        MAX
    }

    private enum Configration
    {
        MIN = -1,
        Speed,
        Rotate,
        Back,
        MAX
    }

    private enum Titleback
    {
        MIN = -1,
        Yes,
        No,
        MAX
    }

    /// <summary>
    /// Indices into menuItems, which follow the order InitNX adds objects, so reordering either one
    /// breaks every lookup.
    /// </summary>
    private enum ButtonList
    {
        Resume,
        Configration,
        BackToTitle,
        Speed,
        Rotate,
        Back,
        Yes,
        No
    }

    /// <summary>
    /// Holds the time scale saved when the menu opens; OnDisable writes it back.
    /// </summary>
    private float originSpeed = 1.0f;
    private List<GameObject> menuItems = new List<GameObject>();

    /// <summary>
    /// Time.timeScale 0 halts scaled time, but Update still runs every frame, so the menu keeps
    /// reading input while paused.
    /// </summary>
    void OnEnable()
    {
        originSpeed = Time.timeScale;
        Time.timeScale = 0;
        InitNX();
    }

    void OnDisable()
    {
        Time.timeScale = originSpeed;
    }

    /// <summary>
    /// originSpeed is set to 1 before SetActive(false) because deactivating triggers OnDisable,
    /// which restores originSpeed; otherwise a speed saved at open, such as 0.5, would carry over
    /// after leaving.
    /// </summary>
    public void ResetGame()
    {
        originSpeed = 1;
        Time.timeScale = 1;
        gameObject.SetActive(false);
        ScreenManager.ChangeScreen(ScreenData.Screen.Main);
    }

    public void Update()
    {
        UpdateNX();
    }

    /// <summary>
    /// transform.Find returns null for a missing path, and .gameObject on it throws. The list is
    /// filled only while empty, so re-enabling the menu does not append duplicates.
    /// </summary>
    private void InitNX()
    {
        if (menuItems.Count == 0)
        {
            menuItems.Add(transform.Find("Pause/Window/Base/Pause/ButtonResume").gameObject);
            menuItems.Add(transform.Find("Pause/Window/Base/Pause/ButtonConfigration").gameObject);
            menuItems.Add(transform.Find("Pause/Window/Base/Pause/ButtonBackToTitle").gameObject);
            menuItems.Add(transform.Find("Config/TopMenu/MenuWindow/Base/Option/Speedfactor/Slider").gameObject);
            menuItems.Add(transform.Find("Config/TopMenu/MenuWindow/Base/Option/Rotatefactor/Slider").gameObject);
            menuItems.Add(transform.Find("Config/TopMenu/MenuWindow/Base/Option/Back").gameObject);

            menuItems.Add(transform.Find("Pause/Window/Base/Pause/ButtonYes").gameObject);
            menuItems.Add(transform.Find("Pause/Window/Base/Pause/ButtonNo").gameObject);
        }
        // Every enable resets all cursors, so the menu always reopens on Resume with config on
        // Speed and the confirmation on Yes.
        p_mainID = PauseMain.PauseMenu;
        p_menuID = PauseMenu.RESUME;
        c_menuID = Configration.Speed;
        t_backID = Titleback.Yes;
        SelectNX();
    }

    /// <summary>
    /// These flags are cleared and set again at the start of each UpdateNX, so they describe only
    /// the current frame. The isE pair drives the sliders, and the plain directions drive
    /// navigation.
    /// </summary>
    private bool isUp = false, isDown = false, isLeft = false, isRight = false;
    private bool isELeft = false, isERight = false;

    private void UpdateNX()
    {
        isUp = isDown = isLeft = isRight = isELeft = isERight = false;
        if (InputApp.isAllSelect(InputEx.Btn.UP))
        {
            isUp = true;
        }
        if (InputApp.isAllSelect(InputEx.Btn.DOWN))
        {
            isDown = true;
        }
        if (InputApp.isAllSelect(InputEx.Btn.LEFT))
        {
            isLeft = true;
        }
        if (InputApp.isAllSelect(InputEx.Btn.RIGHT))
        {
            isRight = true;
        }
        if (InputApp.isEnterWithAll(InputEx.Btn.LEFT))
        {
            isELeft = true;
        }
        if (InputApp.isEnterWithAll(InputEx.Btn.RIGHT))
        {
            isERight = true;
        }

        // Moves the cursor for the current panel only; the OK and cancel handling below runs after
        // this in the same frame.
        switch (p_mainID)
        {
            case PauseMain.PauseMenu:
                if (isUp || isDown)
                {
                    if (isUp)
                    {
                        // Wrap example: RESUME is 0, so Up gives -1, which equals MIN and jumps to
                        // BACK_TO_TITLE (2). Down from 2 gives 3, which equals MAX and returns to
                        // RESUME.
                        p_menuID--;
                        if (p_menuID <= PauseMenu.MIN)
                        {
                            p_menuID = PauseMenu.BACK_TO_TITLE;
                        }
                    }
                    else {
                        p_menuID++;
                        if (p_menuID >= PauseMenu.MAX)
                        {
                            p_menuID = PauseMenu.RESUME;
                        }
                    }

                    SelectNX();
                    SoundManager.CallSE("CURSOR");
                }
                break;
            case PauseMain.Config:
                // Speed and Rotate change their slider when the isE flags are set and move rows
                // only otherwise, so a slider change in a frame skips navigation. Back ignores
                // left and right.
                switch (c_menuID)
                {
                    case Configration.Speed:
                        if (isELeft || isERight)
                        {
                            UpdateSlider(menuItems[(int)ButtonList.Speed].GetComponent<Slider>());
                        }
                        else if (isUp || isDown)
                        {
                            if (isUp)
                            {
                                // Same wrap as the pause list: Up from Speed (0) reaches MIN (-1)
                                // and lands on Back (2).
                                c_menuID--;
                                if (c_menuID <= Configration.MIN)
                                {
                                    c_menuID = Configration.Back;
                                }
                            }
                            else
                            {
                                c_menuID++;
                                if (c_menuID >= Configration.MAX)
                                {
                                    c_menuID = Configration.Speed;
                                }
                            }
                        
                            SelectNX();
                            SoundManager.CallSE("CURSOR");
                        }
                        break;
                    case Configration.Rotate:
                        if (isELeft || isERight)
                        {
                            UpdateSlider(menuItems[(int)ButtonList.Rotate].GetComponent<Slider>());
                        }
                        else if (isUp || isDown)
                        {
                            if (isUp)
                            {
                                c_menuID--;
                                if (c_menuID <= Configration.MIN)
                                {
                                    c_menuID = Configration.Back;
                                }
                            }
                            else
                            {
                                c_menuID++;
                                if (c_menuID >= Configration.MAX)
                                {
                                    c_menuID = Configration.Speed;
                                }
                            }

                            SelectNX();
                            SoundManager.CallSE("CURSOR");
                        }
                        break;
                    case Configration.Back:
                        if (isUp || isDown)
                        {
                            if (isUp)
                            {
                                c_menuID--;
                                if (c_menuID <= Configration.MIN)
                                {
                                    c_menuID = Configration.Back;
                                }
                            }
                            else
                            {
                                c_menuID++;
                                if (c_menuID >= Configration.MAX)
                                {
                                    c_menuID = Configration.Speed;
                                }
                            }

                            SelectNX();
                            SoundManager.CallSE("CURSOR");
                        }
                        break;

                }
                break;
            case PauseMain.TitleBack:
                if (isLeft || isRight)
                {
                    if (isLeft)
                    {
                        t_backID--;
                        // The bounds here are the real rows rather than the sentinels, with the
                        // same effect: Left from Yes (0) becomes -1, which is below Yes, so it
                        // wraps to No.
                        if (t_backID < Titleback.Yes)
                        {
                            t_backID = Titleback.No;
                        }
                    }
                    else {
                        t_backID++;
                        if (t_backID > Titleback.No)
                        {
                            t_backID = Titleback.Yes;
                        }
                    }

                    SelectNX();
                    SoundManager.CallSE("CURSOR");
                }
                break;
        }

        // On OK, p_mainID is changed before the button's onClick runs, and SelectNX at the end
        // then highlights a row in the new panel.
        if(InputApp.isSelect(InputEx.Btn.OK,1))
        {
            switch (p_mainID)
            {
                case PauseMain.PauseMenu:
                    switch (p_menuID)
                    {
                        case PauseMenu.RESUME:
                            menuItems[(int)ButtonList.Resume].GetComponent<Button>().onClick.Invoke();
                            break;
                        case PauseMenu.CONFIGRATION:
                            // p_menuID stays on CONFIGRATION, so returning from config puts the
                            // cursor back on this row. c_menuID is not reset, so config reopens on
                            // the last row used.
                            p_mainID = PauseMain.Config;
                            menuItems[(int)ButtonList.Configration].GetComponent<Button>().onClick.Invoke();
                            break;
                        case PauseMenu.BACK_TO_TITLE:
                            p_mainID = PauseMain.TitleBack;
                            menuItems[(int)ButtonList.BackToTitle].GetComponent<Button>().onClick.Invoke();
                            break;
                    }
                    break;
                case PauseMain.Config:
                    // Only the Back row reacts to OK; OK on the Speed or Rotate sliders does
                    // nothing.
                    switch (c_menuID)
                    {
                        case Configration.Back:
                            p_mainID = PauseMain.PauseMenu;
                            menuItems[(int)ButtonList.Back].GetComponent<Button>().onClick.Invoke();
                            break;

                    }
                    break;

                case PauseMain.TitleBack:
                    switch (t_backID)
                    {
                        // p_mainID stays TitleBack here, so the Yes button's onClick handles what
                        // follows.
                        case Titleback.Yes:
                            menuItems[(int)ButtonList.Yes].GetComponent<Button>().onClick.Invoke();
                            break;
                        case Titleback.No:
                            p_mainID = PauseMain.PauseMenu;
                            menuItems[(int)ButtonList.No].GetComponent<Button>().onClick.Invoke();
                            break;
                    }
                    break;

            }

            // The select sound plays for every confirm except Resume, the only case where the
            // state is still PauseMenu with RESUME after the switch.
            if (p_mainID != PauseMain.PauseMenu || p_menuID != PauseMenu.RESUME)
            {
                SoundManager.CallSE("CURSOR_SELECT");
            }

            SelectNX();
        }
        else if(InputApp.isSelect(InputEx.Btn.CANCEL,1))
        {
            // Cancel takes the same path as the panel's own exit button: Resume on the main list,
            // Back in config, No in the confirmation. Each non-main panel returns to PauseMenu
            // first.
            switch(p_mainID){
                case PauseMain.PauseMenu:
                    menuItems[(int)ButtonList.Resume].GetComponent<Button>().onClick.Invoke();
                    break;
                case PauseMain.Config:
                    p_mainID= PauseMain.PauseMenu;
                    menuItems[(int)ButtonList.Back].GetComponent<Button>().onClick.Invoke();
                    break;
                case PauseMain.TitleBack:
                    p_mainID = PauseMain.PauseMenu;
                    menuItems[(int)ButtonList.No].GetComponent<Button>().onClick.Invoke();
                    break;
            }
     
            if (p_mainID != PauseMain.PauseMenu)
            {
                SoundManager.CallSE("CURSOR_SELECT");
            }

            SelectNX();
        }
    }

    /// <summary>
    /// Maps the current panel and row to one cached object and makes it the EventSystem's selected
    /// object.
    /// </summary>
    private void SelectNX()
    {
        GameObject g = null;
        switch (p_mainID)
        {
            case PauseMain.PauseMenu:
                switch (p_menuID)
                {
                    case PauseMenu.RESUME:
                        g = menuItems[(int)ButtonList.Resume];
                        break;
                    case PauseMenu.CONFIGRATION:
                        g = menuItems[(int)ButtonList.Configration];
                        break;
                    case PauseMenu.BACK_TO_TITLE:
                        g = menuItems[(int)ButtonList.BackToTitle];
                        break;
                }
                break;
            case PauseMain.Config:
                GameObject speedSlider = menuItems[(int)ButtonList.Speed];
                GameObject rotateSlider = menuItems[(int)ButtonList.Rotate];
                // Both sliders get Exit before only the current row's slider gets Enter. On the
                // Back row, neither slider is entered.
                speedSlider.GetComponent<SliderEX>().Exit();
                rotateSlider.GetComponent<SliderEX>().Exit();
                switch (c_menuID)
                {
                    case Configration.Speed:
                        speedSlider.GetComponent<SliderEX>().Enter();
                        g = speedSlider;
                        break;
                    case Configration.Rotate:
                        rotateSlider.GetComponent<SliderEX>().Enter();
                        g = rotateSlider;
                        break;
                    case Configration.Back:
                        g = menuItems[(int)ButtonList.Back];
                        break;
                }
                break;
            case PauseMain.TitleBack:
                switch (t_backID)
                {
                    case Titleback.Yes:
                        g = menuItems[(int)ButtonList.Yes];
                        break;
                    case Titleback.No:
                        g = menuItems[(int)ButtonList.No];
                        break;
                }
                break;
        }

        // g stays null only when a cursor holds a value that no case matches, and then null is
        // passed as the selection.
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(g);
    }

    /// <summary>
    /// Moves the value by 0.01 for each frame the flag is set; for example, 0.50 becomes 0.49.
    /// Unity's Slider clamps value to its min and max. When both flags are set, left takes
    /// priority.
    /// </summary>
    private void UpdateSlider(Slider slider)
    {
        if (isELeft)
        {
            slider.value -= 0.01f;
        }else if(isERight){
            slider.value += 0.01f;
        }
    }
}
