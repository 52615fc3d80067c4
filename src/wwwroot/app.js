// The browser side of NotificationService, CssHelperJsService and the driver modal's copy.
window.showNotification = (text, kind, seconds) => {
    const container = document.querySelector(".notification-container");
    if (!container) return;
    const note = document.createElement("div");
    note.className = "notification " + kind;
    note.textContent = text;
    container.appendChild(note);
    setTimeout(() => note.remove(), seconds * 1000);
};

window.changeTableHead = (modalOpen) => {
    document.querySelectorAll(".my-table").forEach(t => t.classList.toggle("under-modal", modalOpen));
};

window.copyToClipboard = (text) => navigator.clipboard.writeText(text);
