using System;
using System.Diagnostics.Contracts;
using System.Drawing;

namespace DeviceDriverRoles
{
    /// <summary>
    /// Drives a wafer prober. Operator help is requested through OperatorRequest.
    /// </summary>
    public interface IProber : IDisposable
    {
        event OperatorInteractionRequiredDelegate OperatorRequest;

        /// <summary>
        /// Gibt falls im Prober eine Wafer erkannt wurde dessen wafer ID zurück.
        /// Falls keiner Vorhanden nur "".
        /// Der Prober speichert dies nach einem "Read Wafer ID" ab.
        /// Soll heissen nach einer Kassettenumdredung, darf ein späterer Aufruf nur einen
        /// anderen Wert liefern, dann wenn der Wafer getauscht wurde.
        /// </summary>
        string CurrentWaferID { get; }

        /// <summary>
        /// Führt die initialisieren des Probers aus.
        /// </summary>
        /// <returns><c>true</c> wenn es keine Probleme gab; sonst <c>false</c>.</returns>
        bool InitializeProber();
        /// <summary>
        /// Unloads the wafer with operator involvement.
        /// </summary>
        void UnloadWaferManually();
        /// <summary>
        /// Führt das Wafer laden aus.
        /// </summary>
        /// <returns><c>true</c> wenn es keine Probleme gab; sonst <c>false</c>.</returns>
        bool LoadWaferFromStack();
        /// <summary>
        /// Führt das das abtasten wo auf dem Chuck der Wafer liegt aus.
        /// </summary>
        void ProfileWafer();
        /// <summary>
        /// Führt das das alignen des Wafers aus.
        /// </summary>
        /// <param name="aEnableMoveToFirstDie"></param>
        void AlignWafer(bool aEnableMoveToFirstDie);
        /// <summary>
        /// Führt das das alignen des Wafers aus.
        /// </summary>
        /// <param name="aEnableMoveToFirstDie"></param>
        void ReAlignWafer(bool aEnableMoveToFirstDie);
        /// <summary>
        /// Fährt den Chuck z.B. 50µ nach unten.
        /// Damit kein Kontakt mehr mit der Nadelkarte besteht.
        /// </summary>
        void ReleaseContact();
        /// <summary>
        /// Entleert den Chuck und legt den Wafer wieder in die Kassette.
        /// Nach einer Kassettenumdredung muss für den crnächsten Wafer ein neue Messung für die Höhenbestimmung
        /// durchgeführt werden.
        /// </summary>
        /// <returns><c>true</c> wenn es keine Probleme gab; sonst <c>false</c>.</returns>
        bool UnloadWaferToStack();
        /// <summary>
        /// Fährt den Chuck schätzungsweise, ohne exakte Berechnung, auf die gewünschte Position.
        /// Gültiges Vorjustieren wird angenommen.
        /// Ist für das messen gebraucht.
        /// Ist kein Wafer vorhanden so muss eine Exception geworfen werden.
        /// </summary>
        void MoveRelativeDieSteps(int axsteps, int aysteps);
        /// <summary>
        /// Fährt den Chuck in eine Sichere Höhe.
        /// Ist kein Wafer vorhanden so muss eine Exception geworfen werden.
        /// </summary>
        void MoveToZup();
        /// <summary>
        /// Anhand des Status kann der Status des Wafers in der Anlage ermittelt werden.
        /// z.B. ob sich gerade ein Wafer im Prober befindet oder nicht
        /// ob die Wafer-/BC-ID erkannt wurde
        /// ob der Wafer aligned ist
        /// ob der Wafer profiled ist
        /// ob der Wafer ein ...ist
        /// usw.
        /// Wird als Flag behandelt.
        /// </summary>
        /// <returns>Der aktuelle Status des Wafers im Prober.</returns>
        WaferStates GetWaferStatus();
        /// <summary>
        /// Current chuck position in XY.
        /// </summary>
        Point RequestCurrentXYPosition();
        /// <summary>
        /// Handelt es sich um eine Nadelkarte welche elektrischen Kontakt erkennen kann
        /// so wird dessen Wafer Oberkannte zurückgegeben.
        /// Falls nicht?
        /// </summary>
        /// <returns>float: Wafer Oberkannte</returns>
        float RequestContactHeight();
        /// <summary>
        /// Fährt die Z-Achse relativ zur Z-Position.
        /// Wird noch in Metern geregelt.
        /// </summary>
        /// <param name="aZDistance">Z-Achsen versatz in .</param>
        void MoveRelativeZ(float aZDistance);
        /// <summary>
        /// Fährt den Chuck maschinelle, also die Schrittmotoren zur definierten anzahl von Schritten.
        /// Mittels messen muss dies auf die echte Differenzot umgerechnet werden,
        /// so das eine Hystherese erkannt wird und der Chuck auch genau auf die geforderte Position fährt.
        /// Ist für das Justieren der Position gebraucht.
        /// Ist kein Wafer vorhanden so muss eine Exception geworfen werden.
        /// </summary>
        /// <remarks>
        /// Vorsicht!! Komplexe Methode die ein ständiges Messen des x- und y-Wertes benötigt um auf die 
        /// korrekten Positionen zu fahren.
        /// Es gibt Unterklassen für Probes. 
        /// </remarks>
        void MoveRelativeMachineSteps(int axsteps, int aysteps);
        /// <summary>
        /// Verschieben des Chucks um die Darstellung eines Wafers in die Mitte des Bilds zu bringen.
        /// </summary>
        void MoveToFirstDiePosition();
        /// <summary>
        /// Verschieben des Chucks um die Darstellung eines Wafers auf die gewünschte die pos zu fahren.
        /// </summary>
        /// <param name="xPos"></param>
        /// <param name="yPos"></param>
        bool MoveToDiePosition(int xPos, int yPos);
        /// <summary>
        /// Hat die Aufgabe, die Nadelkarte zu reinigen.
        /// Hierzu gehören auch die Einstellungen wie viele Nadelkarten überhaupt nötig sind
        /// und ob das vom gewünschten Prober überhaupt unterstützt wird.
        /// </summary>
        void CleanProbeCard();


        /// <summary>
        /// Inspects the probe marks at one die and returns the count of bad pads through the out
        /// parameter. The byte caps that count at 255.
        /// </summary>
        bool PerformProbeMarkInspection(Point aDieCoordinate, out byte aNumberOfBadPads);
    }
}
