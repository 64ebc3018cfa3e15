// Site-wide helpers of the web front end.
var app_comm = {
    // Shows the page's "Loading..." block (in _Layout) while the next page loads.
    showLoader: function () {
        var loader = document.getElementById("loader");
        if (loader) {
            loader.style.display = "block";
        }
    },

    hideLoader: function () {
        var loader = document.getElementById("loader");
        if (loader) {
            loader.style.display = "none";
        }
    }
};
