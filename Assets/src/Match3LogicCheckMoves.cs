/*
 * Checks whether the board holds any line of three matching gems and picks the next step. OnStart
 * scans every cell, growing a greedy chain from each and counting gem colors, until a chain of
 * three turns up. When no move exists, OnFinish queues a reshuffle or a recolor, and each of those
 * queues a new check, so the pair repeats until a move exists. Otherwise it plays the pending
 * reshuffle or recolor effect, enables input, or starts the tutorial animation. guiSwitch and
 * guiReshuffle tell it which step came before.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Match3LogicCheckMoves : Match3IAction {
    private Match3GameManager gameManager;
    private Match3Logic logic;
    private Match3View gui;

    private int bonusColor;
    public bool guiSwitch = false;
    public bool guiReshuffle = false;

    private List<int> colorsCount;

    private bool isDone;

    private bool started = false;
    private bool haveMoves = false;

    /// <summary>
    /// Set when this check follows a refill rather than a reshuffle or recolor.
    /// </summary>
    private bool effectNeeded;

    public Match3LogicCheckMoves(bool needsEffect) {
        effectNeeded = needsEffect;
    }

    /// <summary>
    /// A neighbour without a gem never matches, and one with color -1 always does. Otherwise its
    /// color must equal the first non -1 color in the line. A line made only of -1 gems keeps
    /// lineColor at -1, so it extends only through further -1 gems.
    /// </summary>
    private bool DoesNeighbourMatch(Match3CellLogic neighbour, List<Match3CellLogic> line) {
        int color = -100;
        if (neighbour.GetGem() != null) {
            color = neighbour.GetGem().Color;
        } else {
            return false;
        }

        if(color == -1) {
            return true;
        }

        int lineColor = -1;
        foreach (var cell in line) {
            int tempLineColor = cell.GetGem().Color;
            if(tempLineColor == -1) {
                continue;
            }
            else {
                lineColor = tempLineColor;
                break;
            }
        }
        return color == lineColor;
    }

    /// <summary>
    /// Depth-first and greedy: only the first matching neighbour is followed, with no backtracking,
    /// and the line stops growing at three. For red A, red neighbour B and B's red neighbour C: A
    /// is added, B is recursed on at count 1 and C at count 2, then count 3 stops further
    /// recursion.
    /// </summary>
    private List<Match3CellLogic> GetMatchLine(Match3CellLogic cell, List<Match3CellLogic> line) {
        line.Add(cell);
        List<Match3CellLogic> neighbours = cell.GetAllNeighbours();
        for (int i = 0; i < neighbours.Count; i++) {
            Match3CellLogic neighbour = neighbours[i];
            if (!line.Contains(neighbour) && neighbour != null) {
                if (DoesNeighbourMatch(neighbour, line)) {
                    if (line.Count < 3) {
                        GetMatchLine(neighbour, line);
                    }
                    return line;
                }
            }
        }
        return line;
    }

    public void OnStart() {
        gameManager = Match3GameManager.Instance;
        logic = Match3Logic.Instance;
        gui = Match3View.Instance;

        // Clears input stored before the board changed.
        Match3ProcessInput.storedInput = new List<Match3CellLogic>();

        var cells = logic.gameField.GetCells();

        colorsCount = new List<int>();
        for(int i = 0; i < gui.settings.gemColors.Count; i ++) {
            colorsCount.Add(0);
        }
        bonusColor = 0;

        // Every cell must hold a gem here. The loop stops at the first move, so color counts are
        // complete only when no move exists, and that is the only case that reads them.
        for (int i = 0; i < cells.Count; i++) {
            List<Match3CellLogic> line = GetMatchLine(cells[i], new List<Match3CellLogic>());
            int color = cells[i].GetGem().Color;
            if (color == -1) {
                bonusColor++;
            }
            else {
                colorsCount[color]++;
            }
            if (line.Count > 2) {
                haveMoves = true;
                break;
            }
        }

        started = true;
    }

    public void Update() {
        if (!started) {
            OnStart();
        }
        OnFinish();
    }

    public bool IsDone() {
        return isDone;
    }

    /// <summary>
    /// True when at least three gems could form a line: three -1 gems, three of one color, or two
    /// of one color plus a -1 gem. &amp;&amp; binds before ||, so the second test is the
    /// pair-plus-wildcard case.
    /// </summary>
    private bool HasEnoughColoredGems() {
        if(bonusColor > 2) {
            return true;
        }
        for(int i = 0; i < colorsCount.Count; i++) {
            if(colorsCount[i] > 2 ||
               colorsCount[i] > 1 && bonusColor > 0) {
                return true;
            }
        }
        return false;
    }

    public void OnFinish() {
        isDone = true;
        if (!haveMoves) {
            if(effectNeeded) {
                if(!gameManager.notInited) {
                    // The argument is true when recoloring, rather than shuffling, will follow.
                    gameManager.EnqueueEffect(new Match3GUIPreReshuffleEffect(!HasEnoughColoredGems()));
                }
            }
            else {
                if (HasEnoughColoredGems()) {
                    gameManager.EnqueueAction(new Match3LogicReshuffle());
                }
                else {
                    gameManager.EnqueueAction(new Match3LogicSwitchGemColors());
                }
            }
        }
        else {
            if(!effectNeeded) {
                if (guiSwitch) {
                    gameManager.EnqueueEffect(new Match3GUISwitchGemColors(false));
                }
                else if(guiReshuffle) {
                    gameManager.EnqueueEffect(new Match3GUIReshuffle());
                }
                else {
                    // notInited marks the first check after setup, so the switch effect is shown
                    // once and the flag cleared.
                    if(gameManager.notInited) {
                        gameManager.EnqueueEffect(new Match3GUISwitchGemColors(false));
                        gameManager.notInited = false;
                    }
                    gameManager.EnableInput();
                }
            } else {
                if (Match3GameManager.Instance.IsTutorialOn) {
                    gameManager.tutorialAnim = new Match3TutorialStepAnim();
                    gameManager.EnqueueRest(gameManager.tutorialAnim);
                }
            }
        }
    }
}
